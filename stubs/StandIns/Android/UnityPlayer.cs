// Stand-in for the Java class com.unity3d.player.UnityPlayer of the Unity 4 Android player: the
// running activity and UnitySendMessage, which a Java plug-in uses to answer a script on the main
// thread.
using System.Linq;
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static AndroidJavaObject currentActivity = new AndroidJavaObject("android.app.Activity");

		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			PlayerLoop.Post(() =>
			{
				GameObject target = PlayerLoop.Objects.FirstOrDefault(o => o.name == gameObjectName);
				if (target == null)
				{
					Debug.Log("UnitySendMessage: no object " + gameObjectName);
					return;
				}
				target.SendMessage(methodName, message);
			});
		}
	}
}
