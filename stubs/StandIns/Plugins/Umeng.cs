// Stand-in for the Umeng analytics SDK: logs each call with its attributes.
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Debug.Log("Analytics start, channel " + channelId);
		}

		public static void UpdateOnlineConfig()
		{
			Debug.Log("Analytics online config");
		}
	}
}
