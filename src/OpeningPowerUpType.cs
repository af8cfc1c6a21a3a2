/// <summary>
/// An item used at the start of a run: the sprint or the shield.
/// </summary>
public enum OpeningPowerUpType
{
	Null,
	Opening_Sprint,
	Opening_Shield
}
