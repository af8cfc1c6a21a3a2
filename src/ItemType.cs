public enum ItemType
{
	NULL,
	RMB,
	E_COIN,
	MALE,
	FEMALE,
	CHARACTER,
	START_GAME
}
