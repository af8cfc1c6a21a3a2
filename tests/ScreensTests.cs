/*
 * Opens the home screens in this process. The constructor starts a GameRun for its servers and
 * data folder, captures console output into log and resets PlayerLoop. It clears the user so the
 * game logs in again, marks the login-reward popup as already shown, loads Home and pumps frames
 * until the free gift is alive. Steps use the host's step syntax through Host.Program.Run, and
 * lookups resolve paths with Host.Program.Pick. Dispose restores the console and the shared
 * statics, parses the built-in activity data back, and disposes the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using com.renraria.BreakupMaster;
using Protocols;
using Protocols.Util;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The home screens, opened from the home menu in this process on the engine stand-in, logged in
	/// to the servers' stand-in that the proxy setting points at; steps are the host's.
	/// </summary>
	public class ScreensTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets a fresh server and data
		/// folder.
		/// </summary>
		readonly GameRun run = new GameRun();
		/// <summary>
		/// Kept before the console is redirected so that Dispose can put it back.
		/// </summary>
		readonly TextWriter console = Console.Out;
		readonly StringWriter log = new StringWriter();

		public ScreensTests()
		{
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + run.server.Port);
			Console.SetOut(log);
			PlayerLoop.Reset();
			PlayerLoop.dataPath = run.data;
			PlayerLoop.platform = RuntimePlatform.Android;
			PlayerLoop.sceneBuilder = Host.Scenes.Build;
			// With no user info or name left over from another test, the game has to log in again.
			User.Instance.userInfo = null;
			User.Instance.userName = null;
			// Marked as shown so the daily-reward popup does not open over the menu the steps
			// click.
			Config.hasPopupWindowLoginRewardShowed = true;
			PlayerLoop.LoadLevelNow("Home");
			// Home is ready for clicks only once the free gift is alive; RunUntil fails the test
			// if it never gets there.
			RunUntil(() => ItemManager.Instance.IsFreeGiftAlive());
		}

		public void Dispose()
		{
			Console.SetOut(console);
			PlayerLoop.Reset();
			MobileMMManager.paid = false;
			Config.hasPopupWindowLoginRewardShowed = false;
			// Tests replace the activity data with ParseActivity and ItemManager.Instance outlives
			// the test, so the default list is parsed back from the Data/Activity resource.
			ItemManager.Instance.ParseActivity((Resources.Load("Data/Activity", typeof(TextAsset)) as TextAsset).text);
			run.Dispose();
		}

		static void RunUntil(Func<bool> condition)
		{
			// At most 3000 frames with a 1 ms sleep each gives background requests time to finish;
			// on timeout the final assert fails instead of the test hanging.
			for (int i = 0; i < 3000 && !condition(); i++)
			{
				PlayerLoop.Frame();
				Thread.Sleep(1);
			}
			Assert.True(condition());
		}

		/// <summary>
		/// Two frames after each step let the screen react before anything is asserted.
		/// </summary>
		static void Step(string step)
		{
			Host.Program.Run(step);
			PlayerLoop.Frame();
			PlayerLoop.Frame();
		}

		static GameObject Find(string path)
		{
			// Shown depends on Pick returning null when no object matches the path.
			return Host.Program.Pick(path, o => true);
		}

		static string Text(string path)
		{
			return Find(path).GetComponent<UILabel>().text;
		}

		static bool Shown(string path)
		{
			return Find(path) != null;
		}

		static UIButton Button(string path)
		{
			return Find(path).GetComponent<UIButton>();
		}

		void WriteCodes()
		{
			// Codes A and B end far in the future and give 3 and 4 of gift id 1; OLD has already
			// ended and gives nothing.
			File.WriteAllText(Path.Combine(run.serverData, "codes.json"), "[ { \"code\": \"A\", \"end\": \"2099-12-31\", \"gifts\": [ { \"id\": 1, \"count\": 3 } ] },"
				+ " { \"code\": \"B\", \"end\": \"2099-12-31\", \"gifts\": [ { \"id\": 1, \"count\": 4 } ] }, { \"code\": \"OLD\", \"end\": \"2020-01-01\", \"gifts\": [] } ]");
		}

		void Submit(string code)
		{
			Step("type:Code:" + code);
			Step("click:Container_1/Submit");
			// Either a plain alert (an error) or a gift alert (success) ends the wait; the extra
			// frame lets it fill in its text.
			RunUntil(() => Shown("Alert(Clone)") || Shown("AlertGift(Clone)"));
			PlayerLoop.Frame();
		}

		[Fact]
		public void ActivityPopupShowsTheNoticeTabAndEachTabsContainer()
		{
			Step("click:Home/Activity");
			UIActivityController popup = UIActivityController.instance;
			UniWebView web = popup.GetComponent<UniWebView>();
			// tagBack is 0 while the popup is open and returns to 1 when it closes.
			Assert.Equal(0, GameAttribute.instance.tagBack);
			Assert.True(popup.container[0].activeInHierarchy);
			Assert.Equal("Notice", popup.labelTitle.text);
			Assert.True(web.shown);
			// The notice page carries the platform as a query value, and the insets keep the web
			// view inside the popup.
			Assert.Equal("http://203.0.113.10:6200/operate/announcement.html?platform=102", web.url);
			Assert.Equal(new UniWebViewEdgeInsets(128, 288, 96, 192), web.insets);

			Step("click:Tab_2");
			Assert.True(popup.container[2].activeInHierarchy);
			Assert.False(popup.container[0].activeInHierarchy);
			Assert.Equal("Daily reward", popup.labelTitle.text);
			Assert.False(web.shown);
			// On the daily-reward tab the web view stays hidden even when the app regains focus.
			Step("send:Activity(Clone):OnApplicationFocus:true");
			Assert.False(web.shown);

			Step("click:Tab_0");
			// On the notice tab, pausing hides the web view and regaining focus shows it again.
			Step("send:Activity(Clone):OnApplicationPause:true");
			Assert.False(web.shown);
			Step("send:Activity(Clone):OnApplicationFocus:true");
			Assert.True(web.shown);

			Step("click:Activity(Clone)/Close");
			Assert.Null(UIActivityController.instance);
			Assert.Equal(1, GameAttribute.instance.tagBack);
		}

		[Fact]
		public void ActivityPopupHidesTheCodeTabWhenNotNeededAndTheBagTabWhenNoBagIsAlive()
		{
			Step("click:Home/Activity");
			Assert.True(Shown("Tabs/Tab_1"));
			Assert.True(Shown("Tabs/Tab_3"));
			Step("click:Activity(Clone)/Close");

			// With showActivityCode off and a bag whose dates have passed, tabs 1 and 3 go away
			// and tab 2 moves to a new position.
			ItemManager.Instance.ParseActivity("{ \"showActivityCode\": false, \"giftBag\": { \"begin\": \"2020-01-01\", \"end\": \"2020-12-31\", \"list\": [ { \"id\": 1, \"count\": 1 } ] } }");
			Step("click:Home/Activity");
			Assert.False(Shown("Tabs/Tab_1"));
			Assert.False(Shown("Tabs/Tab_3"));
			Assert.Equal(new Vector3(-0.8f, 0.2f, 0), Find("Tabs/Tab_2").transform.localPosition);
		}

		[Fact]
		public void GiftCodeLogsInFirstThenShowsAndCreditsTheGifts()
		{
			// With no user info, submitting a code first logs in and then sends the code.
			User.Instance.userInfo = null;
			Step("click:Home/Activity");
			Step("click:Tab_1");
			// This code gives two rows, crediting 1000 E-coin and 10 RMB.
			Submit("RUNFAST");
			Assert.Equal(2, Find("AlertGift(Clone)/Grid").transform.childCount);
			Assert.Equal(1000, PlayerPrefs.GetInt("Charge_E_COIN", 0));
			Assert.Equal(10, PlayerPrefs.GetInt("Charge_RMB", 0));
		}

		[Fact]
		public void GiftCodeErrorsShowTheirMessageAndABadTokenLogsInAgain()
		{
			WriteCodes();
			Step("click:Home/Activity");
			Step("click:Tab_1");
			// Each pair is a code and the alert text it should bring; an empty text means the gift
			// alert, that is, success. The second A is therefore refused as already used.
			foreach (string[] error in new[] { new[] { "A", "" }, new[] { "A", "This code has been used already." }, new[] { "NONE", "This code is not valid." },
				new[] { "OLD", "This code has expired." } })
			{
				Submit(error[0]);
				Assert.Equal(error[1], Shown("Alert(Clone)") ? Text("Alert(Clone)/Content") : "");
				Step(Shown("Alert(Clone)") ? "click:Alert(Clone)/Confirm" : "click:AlertGift(Clone)/Confirm");
			}
			// Only the first A credited anything: its 3 of gift id 1, counted in Charge_RMB.
			Assert.Equal(3, PlayerPrefs.GetInt("Charge_RMB", 0));

			// A log-in elsewhere leaves the game a stale token: the code is sent again after a new log-in.
			Post("/loginserver/", new DefaultLogin(103) { deviceId = SystemInfo.deviceUniqueIdentifier });
			Submit("B");
			Assert.True(Shown("AlertGift(Clone)"));
			// The 4 from code B comes on top of the earlier 3.
			Assert.Equal(7, PlayerPrefs.GetInt("Charge_RMB", 0));
			Step("click:AlertGift(Clone)/Confirm");

			run.server.Stop();
			Submit("A");
			// With the server stopped, the code request ends in the network error alert.
			Assert.Equal("Network error. Please check your connection.", Text("Alert(Clone)/Content"));
		}

		[Fact]
		public void DailyRewardTabClaimsOnceADay()
		{
			Step("click:Home/Activity");
			Step("click:Tab_2");
			// The daily-reward tab lays out seven days.
			Assert.Equal(7, UIActivityController.instance.container[2].GetComponentsInChildren<UILoginRewardItemController>().Length);
			Assert.True(Button("Container_2/Submit").isEnabled);

			Step("click:Container_2/Submit");
			// The second click credits nothing more: 800 E-coin in all, and the button is
			// disabled.
			Step("click:Container_2/Submit");
			Assert.Equal(800, PlayerPrefs.GetInt("Charge_E_COIN", 0));
			Assert.False(Button("Container_2/Submit").isEnabled);
		}

		[Fact]
		public void FreeGiftBagIsCreditedOnceOnConfirmAndTheBagsAreListed()
		{
			Step("click:Home/Activity");
			Step("click:Tab_3");
			Assert.Equal("Runner bag", Text("UIActivityCell(Clone)/Name"));
			Assert.Equal("Runner girl x1, Sprint start x3", Text("UIActivityCell(Clone)/Gifts"));
			Step("click:Get");
			// Closing the gift alert without confirming credits nothing.
			Step("click:AlertGift(Clone)/Close");
			Assert.Equal(0, PlayerPrefs.GetInt("Charge_E_COIN", 0));

			// Two alerts confirmed: the bag is credited once.
			Step("click:Get");
			Step("click:Get");
			Step("click:AlertGift(Clone)/Confirm");
			Step("click:AlertGift(Clone)/Confirm");
			Assert.Equal(1000, PlayerPrefs.GetInt("Charge_E_COIN", 0));
			Assert.Equal("Already got", Text("Free/Get/Label"));
			Assert.False(Button("Free/Get").isEnabled);

			// Two listed bags with open dates replace the free one; after reopening, the Free
			// container is hidden and the cells follow the list order.
			ItemManager.Instance.ParseActivity("{ \"listGiftBag\": [ { \"name\": \"One\", \"begin\": \"2020-01-01\", \"end\": \"2099-12-31\", \"list\": [ { \"id\": 1, \"count\": 1 } ] },"
				+ " { \"name\": \"Two\", \"begin\": \"2020-01-01\", \"end\": \"2099-12-31\", \"list\": [ { \"id\": 2, \"count\": 1 } ] } ] }");
			Step("click:Activity(Clone)/Close");
			Step("click:Home/Activity");
			Step("click:Tab_3");
			Assert.False(Shown("Container_3/Free"));
			Assert.Equal(new[] { "One", "Two" }, PlayerLoop.Objects.Where(o => o.name == "UIActivityCell(Clone)").Select(o => o.GetComponent<UIActivityCellController>().labelName.text));
		}

		[Fact]
		public void GiftAlertShowsARowAKnownGiftWithTheTitleAndSpriteOfItsType()
		{
			// Gift id 999 gets no row, while each known id gets a row with its type's title and
			// sprite.
			GameAttribute.ShowAlertGift(new[] { new Gift { id = 1, count = 5 }, new Gift { id = 2, count = 9 }, new Gift { id = 999, count = 1 },
				new Gift { id = 101, count = 1 }, new Gift { id = 501, count = 2 } }.ToList());
			PlayerLoop.Frame();
			UIAlertGiftItemController[] rows = Find("AlertGift(Clone)").GetComponentsInChildren<UIAlertGiftItemController>();
			Assert.Equal(new[] { "Gold 5 zjm_yijihuobi", "E-coins 9 zjm_erjihuobi", "Runner boy 1 Skin_101", "Sprint start 2 daoju_501" },
				rows.Select(r => r.labelTitle.text + " " + r.labelCount.text + " " + r.sprite.spriteName));
		}

		[Fact]
		public void RankingsAskForANameThenShowTheRanksWithTheOwnRowPinned()
		{
			Step("click:Home/Rank");
			Step("click:Tab_0");
			// With no saved name, the rank tab asks for one before fetching anything.
			RunUntil(() => Shown("Rank(Clone)/Input"));
			Step("type:Input/Name:Speedy");
			Step("click:Input/Confirm");
			RunUntil(() => Shown("RankCell(Clone)"));
			Assert.Equal("Single player ranking", Text("Rank(Clone)/Title"));
			Assert.Equal("paihangbang_huangguan", Find("RankCell(Clone)/Icon").GetComponent<UISprite>().spriteName);
			// The first row carries the crown icon, and the player's own row uses the selected bar
			// sprite.
			Assert.Equal("paihangbang_paiweitiao_xuanzhong", Find("RankCell(Clone)").GetComponent<UISprite>().spriteName);
			Assert.Equal("Speedy", Text("Rank(Clone)/Self/Name"));
			Assert.Equal("1", Text("Rank(Clone)/Self/Rank"));
		}

		/// <summary>Another player, saved through the game server as the game saves one.</summary>
		BinaryInputStream Post(string path, Protocol message)
		{
			BinaryOutputStream output = new BinaryOutputStream();
			output.WriteInt(message.type);
			message.Serialize(output);
			BinaryInputStream input = new BinaryInputStream(new WebClient().UploadData("http://127.0.0.1:" + run.server.Port + path, output.ToBytes()));
			// Skips the reply's type id so that the caller can Deserialize the body directly, as
			// LoginRe does below.
			input.ReadInt();
			return input;
		}

		[Fact]
		public void RankingsRefuseBadNamesCacheATabAndCloseOnANetworkError()
		{
			LoginRe other = new LoginRe();
			// A second device logs in and saves a role named Taken with a score of 500, so that
			// name is taken and its row sits above the player's.
			other.Deserialize(Post("/loginserver/", new DefaultLogin(103) { deviceId = "other" }));
			Post("/gameserver/", new SaveRole { mode = 1, os = 1, userId = other.userId, userName = "Taken", score = 500 });

			Step("click:Home/Rank");
			Step("click:Tab_0");
			RunUntil(() => Shown("Rank(Clone)/Input"));
			// An empty name, a taken name and a thirteen-character name are each refused with
			// their own alert, and the name input stays open afterwards.
			foreach (string[] name in new[] { new[] { "", "Please enter a name." }, new[] { "Taken", "This name is taken." }, new[] { "ThirteenChars", "This name is not allowed." } })
			{
				Step("type:Input/Name:" + name[0]);
				Step("click:Input/Confirm");
				RunUntil(() => Shown("Alert(Clone)"));
				Assert.StartsWith(name[1], Text("Alert(Clone)/Content"));
				Step("click:Alert(Clone)/Confirm");
				Assert.True(Shown("Rank(Clone)/Input"));
			}
			Step("type:Input/Name:Speedy");
			Step("click:Input/Confirm");
			// "#1" picks the second object matching the path; here that is the player's own row.
			RunUntil(() => Shown("RankCell(Clone)#1"));
			Assert.Equal("paihangbang_huangguan1", Find("RankCell(Clone)#1").transform.Find("Icon").GetComponent<UISprite>().spriteName);
			Assert.Equal("paihangbang_paiweitiao", Find("RankCell(Clone)#0").GetComponent<UISprite>().spriteName);
			Assert.Equal("paihangbang_paiweitiao_xuanzhong", Find("RankCell(Clone)#1").GetComponent<UISprite>().spriteName);
			Assert.Equal("2", Text("Rank(Clone)/Self/Rank"));

			// Back to a fetched tab: shown again with no request (the servers are down now).
			Step("click:Tab_1");
			RunUntil(() => Text("Rank(Clone)/Title") == "Two players ranking");
			// The server stops only after tab 1 has loaded, so tab 0 can come only from what was
			// already fetched.
			run.server.Stop();
			Step("click:Tab_0");
			Assert.Equal("Single player ranking", Text("Rank(Clone)/Title"));
			Assert.False(Shown("Alert(Clone)"));

			Step("click:Rank(Clone)/Close");
			Step("click:Home/Rank");
			Step("click:Tab_0");
			// A reopened ranking screen fetches again, so with the server down it alerts, and
			// confirming closes the whole screen.
			RunUntil(() => Shown("Alert(Clone)"));
			Step("click:Alert(Clone)/Confirm");
			Assert.False(Shown("Rank(Clone)"));
		}

		[Fact]
		public void SettingsKeepSoundAndMusicPageTheHelpAndCountTheFeedback()
		{
			Step("click:Home/Setting");
			// The first AudioSource under AudioManager is the music track.
			AudioSource music = AudioManager.instance.GetComponentsInChildren<AudioSource>()[0];
			Assert.True(music.isPlaying);
			Step("click:Toggle_1");
			Assert.False(music.isPlaying);
			Step("click:Toggle_1");
			Assert.True(music.isPlaying);
			Step("click:Toggle_0");
			Assert.False(AudioManager.instance.isSoundEnable);

			// Reloading Home keeps the sound setting, and its toggle still shows it.
			PlayerLoop.LoadLevelNow("Home");
			Step("click:Home/Setting");
			Assert.False(AudioManager.instance.isSoundEnable);
			Assert.True(Find("Toggle_0").GetComponent<UIToggle>().value);

			Step("click:Tab_1");
			// Left on the first page stays at 1/3, and three clicks of Right stop at 3/3.
			Step("click:Left");
			Assert.Equal("1/3", Text("Page"));
			for (int i = 0; i < 3; i++)
			{
				Step("click:Right");
			}
			Assert.Equal("3/3", Text("Page"));
			Assert.Equal("开局使用道具", Text("Container_1/Title"));

			Step("click:Tab_2");
			Step("type:Container_2/Input:Slow");
			Assert.Equal("4", Text("Container_2/Count"));
			Step("click:Tab_3");
			Assert.True(Shown("Container_3/Weibo"));
			Assert.False(Shown("Container_3/NoWeibo"));
		}

		[Fact]
		public void ShopCellsShowPricesAndBadgesAndACreditedPackLosesItsFirstBadge()
		{
			Step("click:Home/Shop");
			// Five charge packs are laid out in Grid_3.
			Assert.Equal(5, Find("Grid_3").transform.childCount);
			Assert.Equal("2", Text("Cost_0/Price#0"));
			Assert.Equal("First charge x2", Text("First/Label#0"));
			Assert.Equal("+20%", Text("Charge/Label#0"));

			Step("click:Buy#0");
			// While unpaid, the order is only logged and nothing is credited.
			Assert.Contains("MM order 30000831089501: unpaid", log.ToString());
			MobileMMManager.paid = true;
			Step("click:Buy#0");
			Step("click:Buy#0");
			// The two paid clicks credit 60 RMB together, and the First badge is gone once a pack
			// has been credited.
			Assert.Equal(40 + 20, PlayerPrefs.GetInt("Charge_RMB", 0));
			Assert.False(Shown("First"));
		}

		[Fact]
		public void ShopPaysGoldPacksFromTheBalanceOrGoesToBuyingGold()
		{
			// Starts with 500 RMB for the gold packs below.
			GameAttribute.instance.ChangeChargeValue(ItemType.RMB, 500);
			Step("click:Home/Shop");
			Step("click:ECoin");
			Step("click:Buy#0");
			// On the ECoin tab, Buy#0 opens a payment order instead of spending the balance.
			Assert.Contains("MM order 30000831089506: unpaid", log.ToString());

			Step("click:Buy#4");
			// Buy#4 spends 400 of the 500 RMB, leaving 100, and credits 66000 E-coin.
			Assert.Equal(100, PlayerPrefs.GetInt("Charge_RMB", 0));
			Assert.Equal(66000, PlayerPrefs.GetInt("Charge_E_COIN", 0));
			Step("click:Buy#3");
			// Buy#3 costs more than the 100 left, so the alert offers to buy gold; confirming
			// starts an order and leaves the E-coin unchanged.
			Assert.Equal("Not enough gold. Buy some gold now?", Text("Alert(Clone)/Content"));
			Step("click:Alert(Clone)/Confirm");
			Assert.Contains("MM order 30000831089502: unpaid", log.ToString());
			Assert.Equal(66000, PlayerPrefs.GetInt("Charge_E_COIN", 0));
		}
	}
}
