// Stand-in for the China Mobile game billing SDK's Unity plug-in. No payment can be made here: a
// billing answers "index|2" (not paid) unless a test's own call has set `paid` ("index|1").
using com.unity3d.player;
using UnityEngine;

public static class CmBillingAndroid
{
	/// <summary>Whether the next billings are paid; only a test sets it.</summary>
	public static bool paid;

	public static void InitializeApp()
	{
		Debug.Log("CM billing initialized");
	}

	public static bool IsMusicEnabled()
	{
		return true;
	}

	public static void DoBilling(bool isRepeated, bool useSms, string billingIndex, string cpParam, string gameObjectName, string callback)
	{
		Debug.Log("CM billing " + billingIndex + (paid ? ": paid" : ": unpaid"));
		UnityPlayer.UnitySendMessage(gameObjectName, callback, int.Parse(billingIndex) + "|" + (paid ? "1" : "2"));
	}

	public static void ShowMoreGames()
	{
		Debug.Log("CM billing: more games");
	}

	public static void ExitWithUI()
	{
		Application.Quit();
	}
}
