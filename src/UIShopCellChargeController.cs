/*
 * Fills one shop cell for a chargeable item and handles its buy button. display picks the icon,
 * the price container and a middle decoration from the item type and the list index, then shows
 * the first-charge and bonus badges from ItemManager gifts. Every live cell registers in a static
 * list, so OnBuySuccess can find the cell holding the bought item's id and refresh its badges.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopCellChargeController : MonoBehaviour {

	public UILabel labelName;
	public UISprite spriteIcon;
	public UILabel labelPrice_0;
	public UILabel labelPrice_1;

	public UIButton btnBuy;

	public GameObject containerCost_0;
	public GameObject containerCost_1;
	public UIWidget containerMiddle;
	public UISprite spriteFirst;
	public UILabel labelFirst;
	public UISprite spriteCharge;
	public UILabel labelCharge;

	private ItemCharge _item;

	public GameObject[] preYiji = new GameObject[3];
	public GameObject[] preErji = new GameObject[3];
	public GameObject[] preVigour = new GameObject[3];

	/// <summary>
	/// List index of this cell; -1 makes display return early, and it is the index passed to
	/// PlatformManager on purchase.
	/// </summary>
	private int mIndex = -1;

	/// <summary>
	/// Shared by all cells; entries are added in Start and removed in OnDestroy.
	/// </summary>
	private static List<UIShopCellChargeController> _listController = new List<UIShopCellChargeController> ();

	void Start() {
		_listController.Add (this);
	}

	void OnDestroy() {
		_listController.Remove (this);
	}

	public void display(int index, ItemCharge item) {
		mIndex = index;

		if (mIndex == -1) {
			return;
		}

		_item = item;

		ItemType type = _item.type;
		GameObject[] prefabMiddle = null;

		// Each type keeps one price container and destroys the other: RMB uses slot 0, VIGOUR slot
		// 1, and E_COIN slot 0 when costType is 0 and slot 1 otherwise.
		switch(type) {
		case ItemType.RMB:
			spriteIcon.spriteName = "zjm_yijihuobi";
			prefabMiddle = preYiji;
			labelPrice_0.text = "" + item.Price();
			Destroy(containerCost_1);
			break;
		case ItemType.E_COIN:
			spriteIcon.spriteName = "zjm_erjihuobi";
			prefabMiddle = preErji;
			int costType = item.costType;
			if(costType == 0) {
				labelPrice_0.text = "" + item.Price();
				Destroy(containerCost_1);
			} else {
				labelPrice_1.text = "" + item.Price();
				Destroy(containerCost_0);
			}
			break;
		case ItemType.VIGOUR:
			spriteIcon.spriteName = "zjm_yaowan";
			prefabMiddle = preVigour;
			labelPrice_1.text = "" + item.Price();
			Destroy(containerCost_0);
			break;
		}

		labelName.text = "X" + item.Value();

		GameObject goMiddle = null;
		// Indices 0-1 use the first decoration prefab, 2-3 the second, and 4 and above the third.
		if(index < 2) {
			goMiddle = Instantiate(prefabMiddle[0]) as GameObject;
		} else if(index < 4) {
			goMiddle = Instantiate(prefabMiddle[1]) as GameObject;
		} else {
			goMiddle = Instantiate(prefabMiddle[2]) as GameObject;
		}
		goMiddle.transform.parent = containerMiddle.transform;
		goMiddle.transform.localScale = Vector3.one;
		UISprite bgSprite = goMiddle.GetComponent<UISprite> ();

		// Higher-index decorations are shifted left, and from index 4 also up, by fractions of
		// their own sprite size; e.g. a 100x80 RMB sprite at index 5 sits at (-50, 16).
		if(index < 2) {
			goMiddle.transform.localPosition = Vector3.zero;
		} else if(index < 4) {
			goMiddle.transform.localPosition = new Vector3(-bgSprite.width*0.5f, 0, 0);
		} else {
			if(type == ItemType.RMB) {
				goMiddle.transform.localPosition = new Vector3(-bgSprite.width*0.5f, bgSprite.height*0.2f, 0);
			} else if(type == ItemType.E_COIN) {
				goMiddle.transform.localPosition = new Vector3(-bgSprite.width*0.7f, bgSprite.height*0.1f, 0);
			} else if(type == ItemType.VIGOUR) {
				goMiddle.transform.localPosition = new Vector3(-bgSprite.width*0.7f, bgSprite.height*0.3f, 0);
			}
		}

		Gift gift = ItemManager.Instance.GetGiftFirstById(item.id);

		// The first-charge badge turns the gift count into a multiplier; e.g. count 100 gives 1 +
		// 100/100 = x2.
		if (gift != null && Config.IsFirstCharge(item.id)) {
			NGUITools.SetActive(spriteFirst.gameObject, true);
			labelFirst.text = StringManager.Instance.stringMapper.charge_first + "x" + (1 + gift.Count () / 100.0f);			
		} else {
			NGUITools.SetActive(spriteFirst.gameObject, false);
		}

		gift = ItemManager.Instance.GetGiftChargeById(item.id);
		
		if (gift != null) {
			NGUITools.SetActive(spriteCharge.gameObject, true);
			// The bonus badge shows the raw count as a percentage, e.g. 20 becomes +20%.
			labelCharge.text = "+" + gift.Count () + "%";			
		} else {
			NGUITools.SetActive(spriteCharge.gameObject, false);
		}
	}

	/// <summary>
	/// RMB items and costType-0 E_COIN items go to the platform purchase with this cell's index;
	/// other E_COIN items are paid from the RMB balance, and VIGOUR does nothing here.
	/// </summary>
	public void OnBuyClicked() {
		ItemType type = _item.type;
		switch(type) {
		case ItemType.RMB:
			PlatformManager.instance.BuyItem(mIndex);
			break;
		case ItemType.E_COIN:
			int costType = _item.costType;
			if(costType == 0) {
				PlatformManager.instance.BuyItem2(mIndex);
			} else {
				ConfirmBuyItem();
			}
			break;
		case ItemType.VIGOUR:
			break;
		}
	}

	void ConfirmBuyItem() {
		// Spends Price RMB, and the item's value is credited only when that change succeeds.
		if (GameAttribute.instance.ChangeChargeValue (ItemType.RMB, -(int)_item.Price())) {
			GameAttribute.instance.AddChargeValueByItemCharge(_item);
		} else {
			GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_money, 
			                        StringManager.Instance.stringMapper.ok, new EventDelegate(PlatformManager.instance.BuyItem));
		}
	}

	public void showTabMoney() {
		PlatformManager.instance.BuyItem(1);
	}

	/// <summary>
	/// After a purchase the first-charge badge is always hidden; the bonus badge is hidden only if
	/// ItemManager no longer returns a charge gift for the item.
	/// </summary>
	void RefreshActivity() {
		NGUITools.SetActive(spriteFirst.gameObject, false);
		if (ItemManager.Instance.GetGiftChargeById (_item.id) == null) {
			NGUITools.SetActive(spriteCharge.gameObject, false);
		}
	}

	/// <summary>
	/// Stops at the first matching cell, so at most one cell per item id is refreshed.
	/// </summary>
	public static void OnBuySuccess(Item item) {
		for (int i=0; i<_listController.Count; i++) {
			if(_listController[i]._item != null && _listController[i]._item.id == item.id) {
				_listController[i].RefreshActivity();
				return;
			}
		}
	}
}
