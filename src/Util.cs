using UnityEngine;

/// <summary>
/// Asset addresses and the network state.
/// </summary>
public static class Util
{
	public static string RemoteAssetURL(string fileName)
	{
		return Const.SERVER_URL + fileName;
	}

	/// <summary>
	/// Where a downloaded asset bundle is kept; with an empty name, the folder (ending in '/').
	/// </summary>
	public static string LocalAssetBundlePath(string fileName)
	{
		return Application.persistentDataPath + "/" + Const.ResDirectory + fileName;
	}

	public static string LocalAssetBundleURL(string bundleName)
	{
		return "file://" + LocalAssetBundlePath(bundleName);
	}

	/// <summary>
	/// Frees what the last scene left behind.
	/// </summary>
	public static void ClearMemory()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public static bool IsWifi
	{
		get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	public static bool NetAvailable
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}
}
