/*
 * Wraps the CmBillingAndroid calls behind a lazily created singleton that survives scene loads. A
 * purchase sends a 1-based item code, and the result comes back to OnBillingFinish, which credits
 * the matching charge item.
 */
using UnityEngine;


public class AndroidCMManager : MonoBehaviour
{
	private static AndroidCMManager _instance;

	public static AndroidCMManager Instance {
		get {
			if(_instance == null)
			{
				GameObject cmObj = new GameObject("AndroidCMManager");
				_instance = cmObj.AddComponent<AndroidCMManager>();
				DontDestroyOnLoad(cmObj);
			}
			return _instance;
		}
	}

	public void Init ()
	{
		CmBillingAndroid.InitializeApp ();
	}

	public bool CheckGameBackgroundMusic ()
	{
		bool isMusicEnable = CmBillingAndroid.IsMusicEnabled ();
		return isMusicEnable;
	}

	public void BuyItem (int index)
	{
		// Index 2 becomes code "003", and the billing result is sent back to this object's
		// OnBillingFinish by name.
		CmBillingAndroid.DoBilling (true, true, "00"+(index+1), string.Empty, gameObject.name, "OnBillingFinish");
	}
	
	public void ShowMoreGames ()
	{
		CmBillingAndroid.ShowMoreGames ();
	}
	
	public void Exit ()
	{
		CmBillingAndroid.ExitWithUI ();
	}
	
	private void OnBillingFinish (string result)
	{
		Debug.Log ("CM result string = " + result);
		string[] resArr = result.Split ('|');
		int i = int.Parse (resArr [0]);
		Debug.Log ("index = " + i);
		// A result of "3|1" credits listRMB[2], and any status other than "1" credits nothing.
		if(!string.IsNullOrEmpty(resArr[1]) && "1".Equals(resArr[1]))
		{
			ItemCharge itemCharge = ItemManager.Instance.listRMB[i-1];
			GameAttribute.instance.AddChargeValueByItemCharge(itemCharge);
		}
	}
}
