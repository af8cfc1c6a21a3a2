/// <summary>
/// A currency pack bought through billing.
/// </summary>
public class ItemCharge : Item
{
	public int value;

	/// <summary>
	/// How much currency of its type the pack credits.
	/// </summary>
	public int Value()
	{
		return value;
	}
}
