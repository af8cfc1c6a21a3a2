/*
 * Plays the jobs of the Game scene end to end through GameScene: the tutorial, pooled spawning and
 * despawning, pickups, obstacles, pauses, the reward and street switches, and the end of a run.
 * Spawned is the helper shared with the rules tests for reading a pool's live objects. The tests
 * drive frames, taps, clicks and key presses, then check positions, UI labels, PlayerPrefs and the
 * log that GameScene captures. Frame counts stand for game time: RunUntil's minute of 1800 frames
 * gives thirty frames a second, so 30 frames is one second.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs of the Game scene, played in the scene the host builds.
	/// </summary>
	public class GameTests
	{
		/// <summary>
		/// Despawned objects stay under the pool's transform as inactive children, so only the
		/// children that are active in the hierarchy count as spawned.
		/// </summary>
		internal static Transform[] Spawned(string pool)
		{
			Transform t = PoolManager.Pools[pool].transform;
			return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeInHierarchy).ToArray();
		}

		[Fact]
		public void FirstRunAsksForTheTutorialThenRuns()
		{
			// A single-player run with the tutorial not done, so an alert asks for the tutorial
			// before the run starts.
			using (GameScene scene = new GameScene(true, false))
			{
				Assert.Contains("InitPatternSource", scene.log.ToString());
				// The analytics event for the player type is read from the captured console log.
				Assert.Contains("Analytics event player_type {type=Single player, player_type=101}", scene.log.ToString());
				Assert.NotNull(TutorialController.Current);
				Assert.Equal("First time here? Play the tutorial run.", scene.Find("Alert(Clone)").transform.Find("Content").GetComponent<UILabel>().text);
				scene.Click("Alert(Clone)", "Confirm");
				scene.Frames(60);
				Assert.True(GameConfig.isRunning);
				Assert.True(scene.Left.transform.Find("Model").gameObject.activeInHierarchy);
				// After two seconds of running, the runner is expected between 14 and 18 metres,
				// with the camera 6 metres behind it to one decimal place.
				Assert.InRange(scene.Left.transform.position.z, 14, 18);
				Assert.Equal(scene.Left.transform.position.z - 6, Camera.main.transform.position.z, 1);
				Assert.Equal("city", AudioManager.instance.GetComponent<AudioSource>().clip);
				Assert.True(AudioManager.instance.GetComponent<AudioSource>().isPlaying);

				// The tutorial's tap trap clears on its third tap and gives back full speed.
				scene.RunUntil(() => Time.timeScale == 0.2f);
				// The trap is the one live ObstaclePool object named O_Liandian; Single fails the
				// test if there is none or more than one.
				GameObject model = Spawned("ObstaclePool").Single(t => t.name.StartsWith("O_Liandian")).Find("Model").gameObject;
				for (int i = 0; i < 3; i++)
				{
					EasyTouch.Tap(model);
				}
				// After the third tap the tutorial is still running, and only the trap has
				// cleared.
				Assert.Equal(1f, Time.timeScale);
				Assert.NotNull(TutorialController.Current);
			}
		}

		[Fact]
		public void LuaBridgesStartingInOneFrameLoadTheCommonBundleOnce()
		{
			// A null scene name loads no scene, leaving just the device with its zipped bundles.
			using (GameScene scene = new GameScene((string)null))
			{
				// The shared common bundle is cleared first, so both bridges start without it in
				// the same frame.
				LocalLuaBridge.common = null;
				LocalLuaBridge[] bridges = { new GameObject("A").AddComponent<LocalLuaBridge>(), new GameObject("B").AddComponent<LocalLuaBridge>() };
				scene.RunUntil(() => bridges.All(bridge => bridge.lua != null));
				// Exactly one log line may mention loadAssetBundle, so the second bridge is
				// expected to reuse the first one's load.
				Assert.Single(scene.log.ToString().Split('\n'), line => line.Contains("loadAssetBundle"));
			}
		}

		[Fact]
		public void SkippingTheTutorialReloadsToTheStartPanelAndTwoPlayersStandSideBySide()
		{
			using (GameScene scene = new GameScene(false, false))
			{
				// Closing the alert skips the tutorial, which is then expected to be marked done,
				// and the scene reloads to the start panel.
				scene.Click("Alert(Clone)", "Close");
				scene.RunUntil(() => scene.Find("StartUI(Clone)") != null);
				Assert.True(GameAttribute.instance.HasTwoPlayersTutorial);
				scene.Start();
				// The two runners stand in the outer lanes, at x -1.6 and 1.6, to two decimal
				// places.
				Assert.Equal(-1.6f, scene.Left.transform.position.x, 2);
				Assert.Equal(1.6f, scene.Game.GetRightPlayer().transform.position.x, 2);
				Assert.Contains("player_type=101_102", scene.log.ToString());
			}
		}

		[Fact]
		public void RunningSpawnsAheadAndDespawnsBehind()
		{
			using (GameScene scene = new GameScene().Start())
			{
				// Six hundred frames is twenty seconds of running.
				scene.Frames(600);
				float z = scene.Left.transform.position.z;
				Assert.True(z > 60);
				Transform[] lane = Spawned("ObstaclePool").Concat(Spawned("CoinPool")).Concat(Spawned("PowerupPool")).ToArray();
				// Lane objects are expected at least 40 metres ahead and less than 114 metres
				// ahead, the 64-metre spawn distance plus 50 to spare.
				Assert.True(lane.Max(t => t.position.z) - z >= 40);
				Assert.True(lane.Max(t => t.position.z) - z < 64 + 50);
				// Nothing in the lane may lie more than 50 metres behind: the 30-metre despawn
				// limit plus 20 for the frames between passes.
				Assert.True(lane.All(t => z - t.position.z <= 30 + 20));
				float[] backdrops = Spawned("BackdropPool").Select(t => t.position.z).OrderBy(p => p).ToArray();
				// The farthest backdrop lies at least 34 metres ahead (64 less 30), and the
				// nearest at most 67 metres behind (47 plus 20).
				Assert.True(backdrops.Last() >= z + 64 - 30);
				Assert.True(z - backdrops.First() <= 47 + 20);
			}
		}
	
		[Fact]
		public void PickupsTakeTheirEffects()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				PlayerController player = scene.Left;
				// A coin in the runner's own lane, 4 metres ahead; one second is enough to reach
				// and pick it up.
				Transform coin = scene.Place("CoinPool", "P_Coin", 0, 4);
				scene.Frames(30);
				Assert.Equal(1, player.Coin);
				Assert.False(coin.gameObject.activeInHierarchy);
				Assert.Equal("1", scene.Find("HUD(Clone)").transform.Find("Left/Coin").GetComponent<UILabel>().text);

				Transform chouma = scene.Place("PowerupPool", "P_Chouma", 0, 12);
				// The power-up's effect is expected to be spawned from FxPool at once, as the
				// power-up is placed.
				Assert.True(PoolManager.Pools["FxPool"].IsSpawned(chouma.GetComponent<PowerupObject>().tPowerupEffect));
				scene.Frames(5);
				// A rotation whose w is 1 is the identity, so a different w shows the power-up has
				// turned.
				Assert.NotEqual(1, chouma.rotation.w);
				scene.Frames(40);
				Assert.Equal(PowerUpType.Chouma, player.GetCurPowerUpType());
				// With Chouma active, this one coin takes the count from 1 to 3, so each coin
				// counts double.
				scene.Place("CoinPool", "P_Coin", 0, 4);
				scene.Frames(30);
				Assert.Equal(3, player.Coin);

				player.CollectPowerUp(PowerUpType.Zhangyu, null);
				// The magnet pulls in a coin two lanes away, at x 3.2, so the count goes from 3 to
				// 4.
				Transform far = scene.Place("CoinPool", "P_Coin", 3.2f, 6);
				scene.Frames(30);
				Assert.Equal(4, player.Coin);

				player.CollectPowerUp(PowerUpType.Adiwang, null);
				// Adiwang is expected to double the player speed over the game's base speed.
				Assert.Equal(scene.Game.speed * 2, scene.Game.GetPlayerSpeed());

				player.CollectPowerUp(PowerUpType.Tiekucha, null);
				// With Tiekucha held, the roll is refused and IsRolling stays false.
				player.Roll();
				Assert.False(player.IsRolling());

				// Fangdumianju absorbs the first hit, leaving three lives; the second hit takes
				// one, leaving two.
				player.CollectPowerUp(PowerUpType.Fangdumianju, null);
				player.GetHurt(1);
				Assert.Equal(3, player.life);
				player.GetHurt(1);
				Assert.Equal(2, player.life);
			}
		}

		[Fact]
		public void ObstaclesMoveHurtAndFreeze()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				PlayerController player = scene.Left;
				// A car placed 45 metres ahead in lane -1.6 drives toward the runner, with its
				// animation, horn and effects running.
				Transform car = scene.Place("ObstaclePool", "O_Car", -1.6f, 45);
				float carZ = car.position.z;
				scene.Frames(30);
				Assert.Equal("Base Layer.default", car.GetComponent<Animator>().state);
				Assert.True(car.position.z < carZ);
				Assert.True(car.Find("Horn").GetComponent<AudioSource>().isPlaying);
				Assert.True(car.Find("Fx").gameObject.activeInHierarchy);
				// While paused, the car keeps its z, its Animator speed is 0 and its horn stops.
				scene.Game.Pause();
				float held = car.position.z;
				scene.Frames(30);
				Assert.Equal(held, car.position.z);
				Assert.Equal(0, car.GetComponent<Animator>().speed);
				Assert.False(car.Find("Horn").GetComponent<AudioSource>().isPlaying);
				scene.Game.Resume();
				// A hundred frames after resuming, the car has had time to pass the runner.
				scene.Frames(100);

				Transform moto = scene.Place("ObstaclePool", "O_Moto", 0, 15);
				Transform deng = scene.Place("ObstaclePool", "O_Deng", 1.6f, 30);
				Texture first = deng.GetComponent<Renderer>().sharedMaterial.mainTexture;
				scene.Frames(25);
				// Within 25 frames the motorbike is expected to move sideways to between x 0.5 and
				// 1.6, with its body turned 180 degrees.
				Assert.InRange(moto.position.x, 0.5f, 1.6f);
				Assert.Equal(180, moto.Find("Body").rotation.eulerAngles.y, 0);
				// The light's texture is expected to change within the same 25 frames.
				Assert.NotEqual(first, deng.GetComponent<Renderer>().sharedMaterial.mainTexture);
				scene.Frames(75);

				// A basket 3 metres ahead is hit, taking the runner from three lives to two.
				scene.Place("ObstaclePool", "O_Lanzi", 0, 3);
				scene.Frames(20);
				Assert.Equal(2, player.life);
				scene.Frames(70);
				// After S is pressed, a table placed a frame later leaves the life count at 2;
				// forty frames on, a second table costs a life.
				PlayerLoop.PressKey(KeyCode.S);
				scene.Frames(1);
				scene.Place("ObstaclePool", "O_Zhuozi", 0, 2);
				scene.Frames(10);
				Assert.Equal(2, player.life);
				scene.Frames(30);
				scene.Place("ObstaclePool", "O_Zhuozi", 0, 2);
				scene.Frames(10);
				Assert.Equal(1, player.life);
			}
		}

		[Fact]
		public void TapTrapSlowsTheGameUntilTappedClear()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				Transform trap = scene.Place("ObstaclePool", "O_Liandian", 0, 15);
				scene.Frames(25);
				Assert.Equal(0.2f, Time.timeScale);
				Transform model = trap.Find("Model");
				// The trap's model sits at ground level, y 0, to two decimal places.
				Assert.Equal(0, model.position.y, 2);
				// The game is still at 0.2 after each of the first eleven taps; after the twelfth
				// it is back to 1.
				for (int i = 0; i < 12; i++)
				{
					Assert.Equal(0.2f, Time.timeScale);
					EasyTouch.Tap(model.gameObject);
				}
				Assert.Equal(new[] { "Phase1", "Phase2", "Phase3" }, trap.GetComponent<Animator>().triggers);
				Assert.Equal(1f, Time.timeScale);
				// numOfLiandian counts the traps tapped clear, here one.
				Assert.Equal(1, scene.Game.numOfLiandian);

				// This trap is left untapped: the wait ends when the time scale returns to 1, and
				// the runner has lost a life, three to two.
				Transform touching = scene.Place("ObstaclePool", "O_Liandian", 0, 15);
				scene.Frames(25);
				Assert.Equal(0.2f, Time.timeScale);
				scene.RunUntil(() => Time.timeScale == 1);
				Assert.Equal(2, scene.Left.life);
			}
		}

		[Fact]
		public void SprintFliesAtTwentyThenJumpsToItsDistanceAndShieldTakesAHit()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				// Alpha1 starts the sprint: a speed of 20 and no damage while it lasts.
				PlayerLoop.PressKey(KeyCode.Alpha1);
				scene.Frames(2);
				Assert.Equal(20, scene.Game.GetPlayerSpeed());
				Assert.True(scene.Left.ageless);
				scene.Frames(40);
				Assert.Equal(OpeningPowerUpType.Null, scene.Left.GetCurOpeningPowerUpType());
				// Forty frames later the sprint is over and the shown distance is between 150 and
				// 160 metres.
				Assert.InRange(scene.Game.GetDisplayDistance(), 150, 160);

				// Alpha2 gives the shield, which is expected to take the next hit and leave three
				// lives.
				PlayerLoop.PressKey(KeyCode.Alpha2);
				scene.Frames(40);
				scene.Left.GetHurt(1);
				Assert.Equal(3, scene.Left.life);
			}
		}
	
		static void Coins(PlayerController player, int count)
		{
			for (int i = 0; i < count; i++)
			{
				player.CollectPowerUp(PowerUpType.Coin, null);
			}
		}

		[Fact]
		public void TwoHundredCoinsOpenTheRewardSceneWhoseBarDrainsBackToTheRun()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				// 200 coins open the reward scene; the life count is set to 2 to check that it is
				// kept through the reward.
				Coins(scene.Left, 200);
				scene.Left.life = 2;
				scene.RunUntil(() => GameAttribute.instance.isRewardScene && scene.Left != null && scene.Find("RewardTutorialUI(Clone)") != null);
				Assert.Equal(200, GameStateManager.LeftTotalCoin);
				Assert.Equal(SceneType.tReward, RunnerSystem.instance.curSceneType);
				scene.Click("RewardTutorialUI(Clone)", "Close");
				// Over 310 frames in the reward, the speed is 9 and the bar drains to between 0.4
				// and 0.7.
				scene.Frames(310);
				Assert.Equal(9, scene.Game.speed);
				Assert.InRange(scene.Find("HUD(Clone)").transform.Find("Reward").GetComponent<UIProgressBar>().value, 0.4f, 0.7f);
				// J fills the bar to 1, after which the run is expected to return to the city.
				PlayerLoop.PressKey(KeyCode.J);
				scene.Frames(10);
				Assert.Equal(1f, scene.Find("HUD(Clone)").transform.Find("Reward").GetComponent<UIProgressBar>().value);
				float inReward = GameStateManager.TotalDistance;
				scene.RunUntil(() => !GameAttribute.instance.isRewardScene && scene.Left != null);
				Assert.Equal(SceneType.tCity, RunnerSystem.instance.curSceneType);
				Assert.Equal(2, scene.Left.life);
				Assert.True(GameStateManager.TotalDistance >= inReward);
				// Coins banked in the total exceed the runner's current count by at least the 200
				// brought in.
				Assert.True(GameStateManager.LeftTotalCoin - scene.Left.Coin >= 200);
			}
		}

		[Fact]
		public void SwapObjectSwitchesToTheHutongOnceAfterAThousandMetres()
		{
			using (GameScene scene = new GameScene())
			{
				// The distance is set to 1000 metres before the run starts, so the swap object
				// switches to the hutong.
				GameStateManager.PlusDistance(1000);
				scene.Start();
				scene.RunUntil(() => GameAttribute.instance.CurrentScene == SceneType.tHutong && scene.Left != null && PatternManager.instance.currentLinePool != null);
				Assert.True(GameAttribute.instance.bSwipedScene);
				Assert.Contains("LoadPatternsource", scene.log.ToString());
				scene.Frames(30);
				// After the switch, the obstacle pool is expected to hold the hutong basket prefab
				// and the music is the hutong clip.
				Assert.Contains(PoolManager.Pools["ObstaclePool"]._perPrefabPoolOptions, p => p.prefab.name == "O_Hutong_Lanzi");
				Assert.Equal("hutong", AudioManager.instance.GetComponent<AudioSource>().clip);
				// K switches back to the city.
				PlayerLoop.PressKey(KeyCode.K);
				scene.RunUntil(() => GameAttribute.instance.CurrentScene == SceneType.tCity && scene.Left != null);
			}
		}

		[Fact]
		public void PauseShowsThePanelAndResumeCountsDown()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				scene.Frames(30);
				// OnApplicationPause(true) pauses the game, and the runner's z is expected to hold
				// for 30 frames.
				scene.Game.gameObject.SendMessage("OnApplicationPause", true);
				float z = scene.Left.transform.position.z;
				scene.Frames(30);
				Assert.Equal(z, scene.Left.transform.position.z);
				// After Resume the countdown shows "2" about a second in and the game is still
				// paused; after 100 frames in all it has run and gone.
				scene.Click("PauseUI(Clone)", "Resume");
				scene.Frames(35);
				Assert.Equal("2", scene.Find("CountDown").GetComponent<UILabel>().text);
				Assert.True(scene.Game.isPause);
				scene.Frames(65);
				Assert.False(scene.Game.isPause);
				Assert.Null(scene.Find("CountDown"));
				// Pausing again, then Quit, is expected to load the Home scene in one frame.
				scene.Game.gameObject.SendMessage("OnApplicationPause", true);
				scene.Click("PauseUI(Clone)", "Quit");
				scene.Frames(1);
				Assert.Equal("Home", PlayerLoop.loadedLevelName);
			}
		}

		[Fact]
		public void LastLifeLostShowsTheStatsAndRetryStartsANewRun()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				scene.Frames(60);
				Coins(scene.Left, 7);
				// A three-point hit takes all three lives and ends the run.
				scene.Left.GetHurt(3);
				scene.RunUntil(() => scene.Find("StatsUI_Single(Clone)") != null);
				scene.Frames(90);
				Transform stats = scene.Find("StatsUI_Single(Clone)").transform;
				int distance = (int)GameStateManager.TotalDistance;
				Assert.Equal(distance + "M", stats.Find("Distance").GetComponent<UILabel>().text);
				// The points are the distance plus a tenth of it in integer division: 123 metres
				// gives 123 + 12 = 135.
				Assert.Equal((distance + distance / 10).ToString(), stats.Find("Points").GetComponent<UILabel>().text);
				Assert.Equal("7", stats.Find("EMoney").GetComponent<UILabel>().text);
				Assert.True(stats.Find("Cheer").gameObject.activeInHierarchy);
				// The run's seven coins are saved to PlayerPrefs under Charge_E_COIN.
				Assert.Equal(7, PlayerPrefs.GetInt("Charge_E_COIN", 0));
				Assert.Contains("Analytics event game_score_single {} value " + (distance + distance / 10), scene.log.ToString());

				scene.Click("Share", "ShareButton");
				scene.Frames(30);
				Assert.Contains("WeChat share to WXSceneTimeline", scene.log.ToString());
				Assert.Contains("Share result 0", scene.log.ToString());

				scene.Click("StatsUI_Single(Clone)", "ShopVigour");
				scene.Frames(2);
				Assert.True(scene.Find("Vigour").GetComponent<UIToggle>().value);
				// ShopVigour opens the shop with its Vigour toggle on and three items in Grid_5.
				Assert.Equal(3, scene.Find("Grid_5").transform.childCount);

				scene.Click("StatsUI_Single(Clone)", "Retry");
				scene.RunUntil(() => scene.Find("StartUI(Clone)") != null);
				// Retry starts a new run with the coin total back at 0 and three lives.
				Assert.Equal(0, GameStateManager.LeftTotalCoin);
				Assert.Equal(3, scene.Left.life);
			}
		}
	}
}
