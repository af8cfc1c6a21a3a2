using System.Collections.Generic;

/// <summary>
/// The activity list: the login-reward calendar, the gift bags, the first-charge and charge gifts of
/// the shop's packs (a gift's id is the pack's, its count a percentage) and whether gift codes are taken.
/// </summary>
public class Activity
{
	public bool showActivityCode = true;
	public GiftBag loginReward = new GiftBag();
	public GiftBag freeGiftBag = new GiftBag();
	public GiftBag giftBag = new GiftBag();
	public List<GiftBag> listGiftBag = new List<GiftBag>();
	public List<Gift> firstCharge = new List<Gift>();
	public List<Gift> charge = new List<Gift>();
}
