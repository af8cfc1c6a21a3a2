using System;
using System.Collections.Generic;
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

	public enum Mode
	{
		Single,
		TwoPlayers
	}

	/// <summary>
	/// The mode and skins chosen on the home screen.
	/// </summary>
	public Mode currentMode = Mode.Single;
	public int leftId = 101;
	public int rightId = 102;

	public bool isRewardScene;
	public bool shouldSwipScene;
	public bool bSwipedScene;
	SceneType _currentScene = SceneType.tCity;

	public bool isSinglePlay
	{
		get { return currentMode == Mode.Single; }
	}

	public SceneType CurrentScene
	{
		get { return _currentScene; }
		set { _currentScene = value; }
	}

	public bool HasSingleTutorial
	{
		get { return PlayerPrefs.GetInt("HasSingleTutorial", 0) == 1; }
		set { PlayerPrefs.SetInt("HasSingleTutorial", value ? 1 : 0); }
	}

	public bool HasTwoPlayersTutorial
	{
		get { return PlayerPrefs.GetInt("HasTwoPlayersTutorial", 0) == 1; }
		set { PlayerPrefs.SetInt("HasTwoPlayersTutorial", value ? 1 : 0); }
	}

	public bool HasShakeTutorial
	{
		get { return PlayerPrefs.GetInt("HasShakeTutorial", 0) == 1; }
		set { PlayerPrefs.SetInt("HasShakeTutorial", value ? 1 : 0); }
	}

	/// <summary>
	/// How many of a normal item (a skin, or the level of a start-of-game item) the player holds.
	/// </summary>
	public int GetNormalValue(int itemId)
	{
		return PlayerPrefs.GetInt("Item_" + itemId, 0);
	}

	/// <summary>
	/// A skin's bonus, in percent of the run's score or coins.
	/// </summary>
	public float GetEffectById(int itemId)
	{
		ItemNormal item = ItemManager.Instance.GetItemById(itemId) as ItemNormal;
		return item == null ? 0 : item.effectValue;
	}

	public int GetHighScore(Mode mode)
	{
		return PlayerPrefs.GetInt("HighScore_" + mode, 0);
	}

	/// <summary>
	/// Keeps the score if it beats the high score of the mode; true when it did.
	/// </summary>
	public bool UpdateHighScore(int score, Mode mode)
	{
		if (score <= GetHighScore(mode))
		{
			return false;
		}
		PlayerPrefs.SetInt("HighScore_" + mode, score);
		return true;
	}

	/// <summary>
	/// The stats screen's figure of the left runner's skin.
	/// </summary>
	public string GetLeftUIPlayerName()
	{
		return "Prefabs/UI/Player/UIPlayer_" + leftId;
	}

	public string GetRightUIPlayerName()
	{
		return "Prefabs/UI/Player/UIPlayer_" + rightId;
	}

	public static void SetGameSpeed(float speed)
	{
		Time.timeScale = speed;
	}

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
	/// Credits a bought pack, with the percentages of its first-charge gift (on its first purchase) and
	/// of its charge gift added, and takes the first-charge badge off its shop cell.
	/// </summary>
	public void AddChargeValueByItemCharge(ItemCharge item)
	{
		int percent = 0;
		Gift gift = ItemManager.Instance.GetGiftFirstById(item.id);
		if (gift != null && Config.IsFirstCharge(item.id))
		{
			percent += gift.Count();
		}
		gift = ItemManager.Instance.GetGiftChargeById(item.id);
		if (gift != null)
		{
			percent += gift.Count();
		}
		Config.CloseFirstCharge(item.id);
		ChangeChargeValue(item.type, item.Value() * (100 + percent) / 100);
		UIShopCellChargeController.OnBuySuccess(item);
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

	/// <summary>
	/// Opens the gift alert: one row a gift; confirm runs when it is confirmed, not when it is closed.
	/// </summary>
	public static void ShowAlertGift(List<Gift> list, EventDelegate confirm = null)
	{
		UIAlertGiftController alert = Popup("Prefabs/UI/AlertGift").GetComponent<UIAlertGiftController>();
		alert.SetData(list);
		alert.confirmEventDelegate = confirm;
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
