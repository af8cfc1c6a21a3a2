using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One gift bag in the activity popup's gift-bag tab: its name and its gifts.
/// </summary>
public class UIActivityCellController : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelGifts;

	public void SetData(GiftBag giftBag)
	{
		labelName.text = giftBag.name;
		List<string> gifts = new List<string>();
		foreach (Gift gift in giftBag.list)
		{
			ItemNormal item = ItemManager.Instance.GetItemById(gift.id) as ItemNormal;
			if (item != null)
			{
				gifts.Add(item.name + " x" + gift.Count());
			}
		}
		labelGifts.text = string.Join(", ", gifts.ToArray());
	}
}
