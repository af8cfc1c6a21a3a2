/*
 * Holds the platform and channel identifiers, with this build set to the Android MM pair. On Start
 * it reports the channel to analytics, turns off ads and sets up MM billing on Android. Purchases
 * are forwarded to AndroidMMManager. The version check compares the installed version code with
 * the one on the user record, and logs in first when no record exists.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
	public static int PLATFORM_DEFAULT = 100;
	public static string CHANNEL_DEFAULT = "default";

	public static int PLATFORM_ANDROID_CM = 101;
	public static string CHANNEL_ANDROID_CM = "cm";

	public static int PLATFORM_ANDROID_MM = 102;
	public static string CHANNEL_ANDROID_MM = "mm";

	public static int PLATFORM_ANDROID_UNICOM = 103;
	public static string CHANNEL_ANDROID_UNICOM = "unicom";
	
	public static int PLATFORM_IOS = 200;
	public static string CHANNEL_IOS = "app store";
	
	public static int PLATFORM_IOS_91 = 201;
	public static string CHANNEL_IOS_91 = "91";

	public static int PLATFORM_IOS_PP = 202;
	public static string CHANNEL_IOS_PP = "PP_IOS";

	public static string CHANNEL_IOS_TB = "TB_IOS";
	public static int PLATFORM_IOS_TB = 203;

	public static string CHANNEL_IOS_KY = "KY_IOS";
	public static int PLATFORM_IOS_KY = 204;

	public static PlatformManager instance;

	/// <summary>
	/// The channel chosen here is the one Init reports to analytics.
	/// </summary>
	public static int platform = PlatformManager.PLATFORM_ANDROID_MM;
	public static string channel = PlatformManager.CHANNEL_ANDROID_MM;
	
	void Start ()
	{
		instance = this;

		Init ();
	}
	
	private void Init ()
	{
		Umeng.Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_APP_KEY", channel);
		Umeng.Analytics.UpdateOnlineConfig ();

		Config.isNeedShowAD = false;
		
		// Login results go to OnLoginResult, which finishes any version check that had to wait for
		// login; OnDestroy removes this handler again.
		LoginManager.Instance.AddDelegateLogin (OnLoginResult);
		if (Application.platform == RuntimePlatform.Android) {
			AndroidMMManager.Instance.Init ();
		}
	}

	void OnDestroy ()
	{
		LoginManager.Instance.RemoveDelegateLogin (OnLoginResult);
	}

	public void BuyItem()
	{
		// Index 1 picks the second point code and its charge item.
		BuyItem(1);
	}
	
	public void BuyItem(int index)
	{
		if (Application.platform == RuntimePlatform.Android) {
			AndroidMMManager.Instance.BuyItem (index);
		}
	}

	public void BuyItem2 ()
	{
		BuyItem2(1);
	}
	
	public void BuyItem2 (int index)
	{
		if (Application.platform == RuntimePlatform.Android) {
			AndroidMMManager.Instance.BuyItem2 (index);
		} 
	}

	public void CheckVersion()
	{
		if (Config.hasCheckedUpdate)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.Android) {
			// Without user info the check is left pending, and the login callback completes it.
			if(User.Instance.userInfo == null)
			{
				LoginManager.Instance.LoginUserServer();
			}
			else
			{
				// The flag is set before comparing, so the alert appears at most once while the
				// flag stays set.
				Config.hasCheckedUpdate = true;
				// An installed version of 5 against a server value of 6 shows the alert, whose
				// button runs UpdateVersion with the server's install link.
				if(AndroidUtil.Instance.GetVersionCode() < User.Instance.userInfo.installVersion)
				{
					GameAttribute.ShowAlert(StringManager.Instance.stringMapper.has_new_version,StringManager.Instance.stringMapper.ok,new EventDelegate(UpdateVersion),null,false,true);
				}
			}
		}
	}

	private void OnLoginResult(int retCode)
	{
		// Runs for every successful login, not only for a login started by CheckVersion.
		if (Application.platform == RuntimePlatform.Android && retCode == 0) {
			Config.hasCheckedUpdate = true;
			if(AndroidUtil.Instance.GetVersionCode() < User.Instance.userInfo.installVersion)
			{
				GameAttribute.ShowAlert(StringManager.Instance.stringMapper.has_new_version,StringManager.Instance.stringMapper.ok,new EventDelegate(UpdateVersion),null,false,true);
			}
		}
	}

	private void DidCheckAppStoreVersion(string code)
	{
	}

	private void UpdateVersion ()
	{
		AndroidUtil.Instance.UpdateVersion(User.Instance.userInfo.installUrl);
	}
}
