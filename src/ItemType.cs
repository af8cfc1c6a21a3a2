/// <summary>
/// The kind of an item-table entry; NULL stands for an item the table lacks.
/// </summary>
public enum ItemType
{
	NULL,
	RMB,
	E_COIN,
	VIGOUR,
	MALE,
	FEMALE,
	CHARACTER,
	START_GAME
}
