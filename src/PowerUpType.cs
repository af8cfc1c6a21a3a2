/// <summary>
/// What a pick-up is; None while a runner has no timed power-up.
/// </summary>
public enum PowerUpType
{
	None,
	Coin,
	Chouma,
	Daliwan,
	Fangdumianju,
	Zhangyu,
	Adiwang,
	Lvmaozi,
	Tiekucha
}
