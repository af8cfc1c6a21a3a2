/*
 * Checks that purchases are credited only when paid and that alerts stack. Each test gets its own
 * temporary data folder and a reset PlayerLoop set to Android with the host's scene builder.
 * Purchases go through PlatformManager or AndroidCMManager, and frames are pumped before
 * PlayerPrefs is read. The static paid flags of MobileMMManager and CmBillingAndroid decide
 * whether an order credits anything, so Dispose clears them along with the loop and the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using com.renraria.BreakupMaster;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Billing and alerts, run in this process on the engine stand-in.
	/// </summary>
	public class HomeRulesTests : IDisposable
	{
		/// <summary>
		/// A new Guid per instance, and xUnit builds one instance per test, so no two tests share a
		/// data folder.
		/// </summary>
		readonly string data = Path.Combine(Path.GetTempPath(), "home-rules-" + Guid.NewGuid().ToString("N"));

		public HomeRulesTests()
		{
			// The servers are down: the log-in fails on this machine and reaches no fixed address.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
			PlayerLoop.Reset();
			PlayerLoop.dataPath = data;
			PlayerLoop.platform = RuntimePlatform.Android;
			PlayerLoop.sceneBuilder = Host.Scenes.Build;
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			MobileMMManager.paid = false;
			CmBillingAndroid.paid = false;
			if (Directory.Exists(data))
			{
				Directory.Delete(data, true);
			}
		}

		static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				PlayerLoop.Frame();
			}
		}

		[Fact]
		public void MMOrderCreditsTheMatchingChargeOnlyWhenPaid()
		{
			PlayerLoop.LoadLevelNow("Home");
			Frames(2);
			PlatformManager.instance.BuyItem(2);
			Frames(2);
			// With paid still false the order finishes unpaid, and Charge_RMB stays at its default
			// of 0.
			Assert.Equal(0, PlayerPrefs.GetInt("Charge_RMB", 0));

			MobileMMManager.paid = true;
			PlatformManager.instance.BuyItem(2);
			// Each key must then equal the entry its index names: listRMB for BuyItem and
			// listEcoin for BuyItem2.
			PlatformManager.instance.BuyItem2(4);
			Frames(2);
			Assert.Equal(ItemManager.Instance.listRMB[2].Value(), PlayerPrefs.GetInt("Charge_RMB", 0));
			Assert.Equal(ItemManager.Instance.listEcoin[4].Value(), PlayerPrefs.GetInt("Charge_E_COIN", 0));
		}

		[Fact]
		public void ChinaMobileResultCreditsOnlyWhenPaid()
		{
			AndroidCMManager.Instance.BuyItem(0);
			Frames(2);
			Assert.Equal(0, PlayerPrefs.GetInt("Charge_RMB", 0));

			CmBillingAndroid.paid = true;
			AndroidCMManager.Instance.BuyItem(1);
			Frames(2);
			Assert.Equal(ItemManager.Instance.listRMB[1].Value(), PlayerPrefs.GetInt("Charge_RMB", 0));
		}

		[Fact]
		public void AlertsRunTheirCallbacksAndCountTheOpenOnes()
		{
			int z = Config.AlertViewZ;
			string ran = "";
			GameAttribute.ShowAlert("first", "OK", new EventDelegate(() => ran += "confirm "), new EventDelegate(() => ran += "close "));
			GameAttribute.ShowAlert("second", "Go", null, new EventDelegate(() => ran += "close2"));
			Frames(1);
			// Each open alert lowers AlertViewZ by one and each closed one gives it back, so two
			// alerts leave it at z - 2.
			Assert.Equal(z - 2, Config.AlertViewZ);
			GameObject[] alerts = PlayerLoop.Objects.Where(o => o.name == "Alert(Clone)").ToArray();
			Assert.Equal("second", alerts[1].transform.Find("Content").GetComponent<UILabel>().text);
			Assert.Equal("Go", alerts[1].transform.Find("Confirm/Label").GetComponent<UILabel>().text);

			alerts[0].transform.Find("Confirm").gameObject.SendMessage("OnClick");
			Assert.Equal(z - 1, Config.AlertViewZ);
			alerts[1].transform.Find("Close").gameObject.SendMessage("OnClick");
			// Only the clicked button's callback runs, and the second alert has no confirm
			// callback.
			Assert.Equal("confirm close2", ran);
			Assert.Equal(z, Config.AlertViewZ);
		}
	}
}
