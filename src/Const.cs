using UnityEngine;

public class  Const {


	public static bool BetaMode = false;

	/// <summary>
	/// 是否调试模式
	/// </summary>
	public static bool DebugMode = true;
	public static bool InnerNetMode=true;

	/// <summary>
	/// 时间中断时间(秒)
	/// </summary>
	public static int TimerInterval = 1;

	/// <summary>
	/// 用户ID
	/// </summary>
	public static string UserId = string.Empty;

    /// <summary>
    /// 应用程序名称
    /// </summary>
	public static string AppName = "BreakMan";

	/// <summary>
	/// Built once during static initialisation as "BreakMan_". Changing AppName later does not
	/// update it.
	/// </summary>
	public static string AppPrefix = AppName + "_";

	/// <summary>
	/// 资源目录名
	/// </summary>
	public static string ResDirectory = "game/";


	/// <summary>
	/// 保存在本地用于更新资源的版本号的key
	/// </summary>
	public static string AssetBundleVersionKey = "AssetBundleVersionKey";

	/// <summary>
	/// Ends with "fileName=" so a file name can be appended as the query value.
	/// </summary>
	public static string SERVER_URL="http://203.0.113.10:6200/operate/DownloadFile.html?fileName=";

	public static TextAsset[] luaScripts;

}//Const
