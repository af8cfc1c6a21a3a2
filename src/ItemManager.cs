using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The item table (Data/Items in Resources) and the activity list (Data/Activity in Resources until
/// the resource pack brings a newer one).
/// </summary>
public class ItemManager
{
	static ItemManager _instance = null;

	public static ItemManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ItemManager();
			}
			return _instance;
		}
	}

	Dictionary<int, Item> items = new Dictionary<int, Item>();
	public List<ItemCharge> listRMB = new List<ItemCharge>();
	public List<ItemCharge> listEcoin = new List<ItemCharge>();
	public GiftBag loginReward = new GiftBag();

	ItemManager()
	{
		JsonData table = JsonMapper.ToObject((Resources.Load("Data/Items", typeof(TextAsset)) as TextAsset).text);
		foreach (JsonData data in table["normal"])
		{
			ItemNormal item = new ItemNormal();
			item.name = (string)data["name"];
			if (data.Keys.Contains("effect"))
			{
				item.effect = (ItemEffectType)Enum.Parse(typeof(ItemEffectType), (string)data["effect"]);
				item.effectValue = (int)data["effectValue"];
			}
			if (data.Keys.Contains("distances"))
			{
				item.distances = JsonMapper.ToObject<double[]>(data["distances"].ToJson());
			}
			Add(item, data);
		}
		foreach (JsonData data in table["charge"])
		{
			ItemCharge item = new ItemCharge();
			item.value = (int)data["value"];
			Add(item, data);
			if (item.type == ItemType.RMB)
			{
				listRMB.Add(item);
			}
			else if (item.type == ItemType.E_COIN)
			{
				listEcoin.Add(item);
			}
		}
		ParseActivity((Resources.Load("Data/Activity", typeof(TextAsset)) as TextAsset).text);
	}

	void Add(Item item, JsonData data)
	{
		item.id = (int)data["id"];
		item.type = (ItemType)Enum.Parse(typeof(ItemType), (string)data["type"]);
		items[item.id] = item;
	}

	public Item GetItemById(int id)
	{
		Item item;
		return items.TryGetValue(id, out item) ? item : null;
	}

	public ItemEffectType GetItemEffectTypeById(int id)
	{
		ItemNormal item = GetItemById(id) as ItemNormal;
		return item == null ? ItemEffectType.NONE : item.effect;
	}

	/// <summary>
	/// The type of the item a gift gives; NULL for an item the table does not know.
	/// </summary>
	public ItemType GetGiftType(Gift gift)
	{
		Item item = GetItemById(gift.id);
		return item == null ? ItemType.NULL : item.type;
	}

	public void ParseActivity(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		loginReward = JsonMapper.ToObject<GiftBag>(data["loginReward"].ToJson());
	}

	/// <summary>
	/// Credits gifts: currency to its balance, any other known item to the count the player holds.
	/// </summary>
	public static void SaveGift(List<Gift> gifts)
	{
		foreach (Gift gift in gifts)
		{
			ItemType type = Instance.GetGiftType(gift);
			if (type == ItemType.RMB || type == ItemType.E_COIN)
			{
				GameAttribute.instance.ChangeChargeValue(type, gift.Count());
			}
			else if (type != ItemType.NULL)
			{
				string key = "Item_" + gift.id;
				PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + gift.Count());
			}
		}
		PlayerPrefs.Save();
	}
}
