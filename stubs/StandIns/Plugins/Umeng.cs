// Stand-in for the Umeng analytics SDK: logs each call with its attributes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		/// <summary>
		/// The app key is ignored and nothing is sent; the Umeng SDK starts reporting with it.
		/// </summary>
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Debug.Log("Analytics start, channel " + channelId);
		}

		public static void UpdateOnlineConfig()
		{
			Debug.Log("Analytics online config");
		}

		public static void Event(string eventId, string label)
		{
			Debug.Log("Analytics event " + eventId + " " + label);
		}

		public static void Event(string eventId, Dictionary<string, string> attributes)
		{
			Debug.Log("Analytics event " + eventId + " " + Format(attributes));
		}

		public static void Event(string eventId, Dictionary<string, string> attributes, int value)
		{
			Debug.Log("Analytics event " + eventId + " " + Format(attributes) + " value " + value);
		}

		static string Format(Dictionary<string, string> attributes)
		{
			return "{" + (attributes == null ? "" : string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value).ToArray())) + "}";
		}
	}
}
