/*
 * Drives in-app billing through a static Java class. Init hands it the current activity, this
 * object's name and two callback method names. BuyItem and BuyItem2 each order a point code from
 * one of two lists. On success the Java side returns that code to OnBillingFinish, which finds the
 * code's position and credits the charge item at the same position.
 */
using UnityEngine;

public class AndroidMMManager : MonoBehaviour
{

	private const int INIT_FINISH = 10000;
	private const int BILL_FINISH = 10001;
	private const int BILL_FAILED = 10002;
	private const int QUERY_FINISH = 10003;
	private const int UNSUB_FINISH = 10004;
	
	private AndroidJavaClass _mmClass;
	
	private static AndroidMMManager _instance;

	//RMB ecoin point list
	public static string[] ItemPoint1 = new string[] { "30000831089501", "30000831089502","30000831089503","30000831089504","30000831089505" };
	/// <summary>
	/// Positions in ItemPoint1 map to listRMB and positions here map to listEcoin, so each array
	/// must stay aligned with its list.
	/// </summary>
	public static string[] ItemPoint2 = new string[] { "30000831089506", "30000831089507","30000831089508","30000831089509","30000831089510" };
	/// <summary>
	/// Created on first use and kept across scene loads, because the Java callbacks are addressed
	/// by this object's name.
	/// </summary>
	public static AndroidMMManager Instance {
		get {
			if(_instance == null)
			{
				GameObject mmObj = new GameObject("AndroidMMManager");
				_instance = mmObj.AddComponent<AndroidMMManager>();
				DontDestroyOnLoad(mmObj);
			}
			return _instance;
		}
	}
	
	void OnDestroy()
	{
		Destroy (gameObject);
	}
	
	public void Init ()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		_mmClass = new AndroidJavaClass ("com.renraria.BreakupMaster.MobileMMManager");
		_mmClass.CallStatic("initMMIAP", jo, gameObject.name, "OnBillingFinish", "OnBillingFaild");
	}
	
	public void BuyItem(int index)
	{
		// Lets a purchase go through even when Init has not yet created the class.
		if (_mmClass == null)
		{
			_mmClass = new AndroidJavaClass ("com.renraria.BreakupMaster.MobileMMManager");
		}
		_mmClass.CallStatic("order",ItemPoint1[index]);
	}
	
	public void BuyItem2 (int index)
	{
		if (_mmClass == null)
		{
			_mmClass = new AndroidJavaClass ("com.renraria.BreakupMaster.MobileMMManager");
		}
		_mmClass.CallStatic("order",ItemPoint2[index]);
	}

	private void OnBillingFinish (string result)
	{
		//如果收到购买成功的消息之后执行以下操作。
		for(int i = 0; i < ItemPoint1.Length; i ++)
		{
			if(ItemPoint1[i].Equals(result))
			{
				ItemCharge itemCharge = ItemManager.Instance.listRMB[i];
				if(itemCharge != null)
				{
					GameAttribute.instance.AddChargeValueByItemCharge(itemCharge);
				}
				break;
			}
		}
		// Both lists are searched: the second code of ItemPoint2 credits listEcoin[1], and a code
		// found in neither list credits nothing.
		for(int i = 0; i < ItemPoint2.Length; i ++)
		{
			if(ItemPoint2[i].Equals(result))
			{
				ItemCharge itemCharge = ItemManager.Instance.listEcoin[i];
				if(itemCharge != null)
				{
					GameAttribute.instance.AddChargeValueByItemCharge(itemCharge);
				}
				break;
			}
		}
	}
	private void OnBillingFaild (string result)
	{
		Debug.Log ("OnBillingFaild = " + result);
	}
}
