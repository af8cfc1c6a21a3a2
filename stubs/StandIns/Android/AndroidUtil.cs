// Stand-in for the game's Java helper com.renraria.androidjni.AndroidUtil: the installed app's
// version code, and the update that opens the install URL.
using UnityEngine;

namespace com.renraria.androidjni
{
	public static class AndroidUtil
	{
		/// <summary>The version code of the installed app.</summary>
		public static int versionCode = 1;
		public static string openedUrl;

		public static int VersionCode()
		{
			return versionCode;
		}

		public static void UpdateVersion(string url)
		{
			openedUrl = url;
			Debug.Log("Opening the install URL " + url);
		}
	}
}
