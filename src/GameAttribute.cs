using System;
using UnityEngine;

/// <summary>
/// Game state shared by the scenes, the player's balances and the popups every screen opens.
/// </summary>
public class GameAttribute
{
	public static GameAttribute instance = new GameAttribute();

	/// <summary>
	/// What the back key does: 0 while a page such as the notice is open, 1 on the screens, 2 in a run.
	/// </summary>
	public int tagBack = 1;

	static GameObject _loading = null;

	/// <summary>
	/// Seconds since 1970-01-01 (UTC).
	/// </summary>
	public static int ConvertDateTimeInt(DateTime time)
	{
		return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>
	/// Adds (or, negative, spends) currency of a type; false, and nothing spent, when the balance is too low.
	/// </summary>
	public bool ChangeChargeValue(ItemType type, int delta)
	{
		string key = "Charge_" + type;
		int balance = PlayerPrefs.GetInt(key, 0) + delta;
		if (balance < 0)
		{
			return false;
		}
		PlayerPrefs.SetInt(key, balance);
		PlayerPrefs.Save();
		return true;
	}

	/// <summary>
	/// Credits a bought currency pack.
	/// </summary>
	public void AddChargeValueByItemCharge(ItemCharge item)
	{
		ChangeChargeValue(item.type, item.Value());
	}

	/// <summary>
	/// Opens an alert. With showCloseLabel the close button shows its text (a second choice, such as
	/// skipping the tutorial); with hideClose it is hidden, so the alert can only be confirmed.
	/// </summary>
	public static void ShowAlert(string content, string buttonText, EventDelegate confirm = null, EventDelegate close = null, bool showCloseLabel = false, bool hideClose = false)
	{
		UIAlertController alert = Popup("Prefabs/UI/Alert").GetComponent<UIAlertController>();
		alert.contentLabel.text = content;
		alert.confirmLabel.text = buttonText;
		alert.confirmEventDelegate = confirm;
		alert.closeEventDelegate = close;
		NGUITools.SetActive(alert.closeLabel.gameObject, showCloseLabel);
		NGUITools.SetActive(alert.closeLabel.transform.parent.gameObject, !hideClose);
	}

	public static void ShowLoading()
	{
		if (_loading == null)
		{
			_loading = Popup("Prefabs/UI/Loading");
		}
	}

	public static void DismissLoading()
	{
		if (_loading != null)
		{
			UnityEngine.Object.Destroy(_loading);
			_loading = null;
		}
	}

	public static void ShowLoginReward()
	{
		Popup("Prefabs/UI/LoginReward");
	}

	static GameObject Popup(string path)
	{
		GameObject popup = UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject;
		popup.transform.localPosition = new Vector3(0, 0, Config.AlertViewZ);
		return popup;
	}
}
