/// <summary>
/// The bonus a skin gives on the stats screen.
/// </summary>
public enum ItemEffectType
{
	NONE,
	ADD_SCORE,
	ADD_ECOIN
}
