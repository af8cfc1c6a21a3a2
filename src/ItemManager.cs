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
	public List<ItemCharge> listVigour = new List<ItemCharge>();
	public GiftBag loginReward = new GiftBag();
	public Activity activity = new Activity();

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
			item.price = (int)data["price"];
			item.costType = (int)data["costType"];
			Add(item, data);
			if (item.type == ItemType.RMB)
			{
				listRMB.Add(item);
			}
			else if (item.type == ItemType.E_COIN)
			{
				listEcoin.Add(item);
			}
			else
			{
				listVigour.Add(item);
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
		activity = JsonMapper.ToObject<Activity>(json);
		loginReward = activity.loginReward;
		Config.isNeedShowActivityCode = activity.showActivityCode;
	}

	public bool IsFreeGiftAlive()
	{
		return activity.freeGiftBag.IsAlive();
	}

	public bool IsGiftAlive()
	{
		return activity.giftBag.IsAlive();
	}

	public bool IsGiftListAlive()
	{
		return activity.listGiftBag.Exists(bag => bag.IsAlive());
	}

	/// <summary>
	/// The first-charge gift of a pack: its count is the percentage added to the pack's first purchase.
	/// </summary>
	public Gift GetGiftFirstById(int id)
	{
		return activity.firstCharge.Find(gift => gift.id == id);
	}

	/// <summary>
	/// The charge gift of a pack: its count is the percentage added to each purchase.
	/// </summary>
	public Gift GetGiftChargeById(int id)
	{
		return activity.charge.Find(gift => gift.id == id);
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
