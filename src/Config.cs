using UnityEngine;

/// <summary>
/// Settings and flags shared by the screens.
/// </summary>
public static class Config
{
	/// <summary>
	/// z of the next popup; each open popup takes it down by one.
	/// </summary>
	public static int AlertViewZ = 0;
	public static bool hasCheckedUpdate = false;
	public static bool hasPopupWindowLoginRewardShowed = false;
	public static bool isNeedShowAD = true;
	/// <summary>
	/// Whether the activity popup shows its gift-code tab; the activity list says.
	/// </summary>
	public static bool isNeedShowActivityCode = true;

	/// <summary>
	/// PlayerPrefs key of the resource pack version unpacked last.
	/// </summary>
	public static string RESOURCE_VERSION = "ResourceVersion";

	/// <summary>
	/// Folder the resource pack is unpacked into.
	/// </summary>
	public static string RESOURCE_PATH
	{
		get { return Application.persistentDataPath + "/resource/"; }
	}

	/// <summary>
	/// The activity list of the resource pack, as unpacked for this platform.
	/// </summary>
	public static string ACTIVITY_LIST_PATH
	{
		get { return RESOURCE_PATH + PlatformManager.platform + "_activity.json"; }
	}

	/// <summary>
	/// A new activity list starts its login-reward calendar again from its first day.
	/// </summary>
	public static void ResetActivty()
	{
		PlayerPrefs.DeleteKey("LoginFirstDay");
	}

	/// <summary>
	/// True until the activity's free gift bag has been claimed on this device.
	/// </summary>
	public static bool HasNotGetFreeBag()
	{
		return PlayerPrefs.GetInt(FreeBagKey, 0) == 0;
	}

	public static void CloseFreeBag()
	{
		PlayerPrefs.SetInt(FreeBagKey, 1);
		PlayerPrefs.Save();
	}

	static string FreeBagKey
	{
		get { return "FreeBag_" + ItemManager.Instance.activity.freeGiftBag.id; }
	}

	/// <summary>
	/// True until a pack has been bought once.
	/// </summary>
	public static bool IsFirstCharge(int itemId)
	{
		return PlayerPrefs.GetInt("Charged_" + itemId, 0) == 0;
	}

	public static void CloseFirstCharge(int itemId)
	{
		PlayerPrefs.SetInt("Charged_" + itemId, 1);
	}
}
