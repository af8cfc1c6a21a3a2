// Stand-in for the game's Java bridge to China Mobile MM in-app billing
// (com.renraria.BreakupMaster.MobileMMManager). No payment can be made here: an order answers
// unpaid, unless a test's own call has set `paid`.
using com.unity3d.player;
using UnityEngine;

namespace com.renraria.BreakupMaster
{
	public static class MobileMMManager
	{
		/// <summary>Whether the next orders are paid; only a test sets it.</summary>
		public static bool paid;

		static string listener;
		static string successMethod;
		static string failureMethod;

		public static void initMMIAP(AndroidJavaObject activity, string gameObjectName, string onSuccess, string onFailure)
		{
			listener = gameObjectName;
			successMethod = onSuccess;
			failureMethod = onFailure;
		}

		public static void order(string payCode)
		{
			Debug.Log("MM order " + payCode + (paid ? ": paid" : ": unpaid"));
			UnityPlayer.UnitySendMessage(listener, paid ? successMethod : failureMethod, payCode);
		}
	}
}
