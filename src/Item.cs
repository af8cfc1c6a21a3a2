/// <summary>
/// An entry of the item table.
/// </summary>
public class Item
{
	public int id;
	public ItemType type;
}
