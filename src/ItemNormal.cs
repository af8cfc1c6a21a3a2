/// <summary>
/// A currency, skin or start-of-game item.
/// </summary>
public class ItemNormal : Item
{
	public string name;
}
