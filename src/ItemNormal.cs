/// <summary>
/// A currency, skin or start-of-game item.
/// </summary>
public class ItemNormal : Item
{
	public string name;
	public ItemEffectType effect;
	public float effectValue;
	public double[] distances = new double[0];

	/// <summary>
	/// The distance a start-of-game item carries the runner at a level; 0 past its levels.
	/// </summary>
	public float CostDesList(int value)
	{
		return value < distances.Length ? (float)distances[value] : 0;
	}
}
