using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop's tabs of charge cells, numbered as the stats screen asks for them (5, the vigour packs):
/// 3 the gold (RMB) packs, 4 the e-coin packs and 5 the vigour packs; lower numbers are pages that
/// are not in these scripts. It opens on its default tab.
/// </summary>
public class UIShopController : MonoBehaviour
{
	private const int First_Tab = 3;

	public UIToggle[] uiToggles = new UIToggle[3];
	public UIGrid[] grids = new UIGrid[3];

	private int _tabIndex = First_Tab;

	/// <summary>
	/// Takes effect only if called before Start.
	/// </summary>
	public void SetDefaultTab(int which)
	{
		_tabIndex = which;
	}

	void Start()
	{
		Fill(grids[0], ItemManager.Instance.listRMB);
		Fill(grids[1], ItemManager.Instance.listEcoin);
		Fill(grids[2], ItemManager.Instance.listVigour);
		uiToggles[_tabIndex - First_Tab].value = true;
	}

	/// <summary>
	/// A cell's index is the pack's index in its list, which billing orders by.
	/// </summary>
	private void Fill(UIGrid grid, List<ItemCharge> items)
	{
		for (int i = 0; i < items.Count; ++i)
		{
			GameObject cell = Instantiate(Resources.Load("Prefabs/UI/Shop/ShopCellCharge")) as GameObject;
			cell.transform.parent = grid.transform;
			cell.transform.localScale = Vector3.one;
			cell.GetComponent<UIShopCellChargeController>().display(i, items[i]);
		}
		grid.Reposition();
	}

	public void OnCloseClicked()
	{
		Destroy(gameObject);
	}

	public void OnTabChanged()
	{
		for (int i = 0; i < uiToggles.Length; ++i)
		{
			if (UIToggle.current == uiToggles[i] && UIToggle.current.value)
			{
				// The new tab is shown before the old one is hidden.
				NGUITools.SetActive(grids[i].gameObject, true);
				if (_tabIndex != First_Tab + i)
				{
					NGUITools.SetActive(grids[_tabIndex - First_Tab].gameObject, false);
					_tabIndex = First_Tab + i;
				}
				break;
			}
		}
	}
}
