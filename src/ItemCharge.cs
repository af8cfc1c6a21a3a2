/// <summary>
/// A pack of currency or vigour the shop sells.
/// </summary>
public class ItemCharge : Item
{
	public int value;
	public float price;
	/// <summary>
	/// 0: bought through billing, for money; else paid with gold (RMB) in the game.
	/// </summary>
	public int costType;

	public float Price()
	{
		return price;
	}

	/// <summary>
	/// How much currency of its type the pack credits.
	/// </summary>
	public int Value()
	{
		return value;
	}
}
