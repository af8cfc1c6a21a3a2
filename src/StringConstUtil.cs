/// <summary>
/// Names of the pools and of the lane objects the patterns hold.
/// </summary>
public static class StringConstUtil
{
	/// <summary>
	/// One backdrop pool per street that SceneType gives backdrops of its own.
	/// </summary>
	public const string BackdropPoolName = "BackdropPool";
	public const string ht_BackdropPoolName = "HtBackdropPool";
	public const string caihong_BackdropPoolName = "CaihongBackdropPool";
	public const string ObstaclePoolName = "ObstaclePool";
	/// <summary>
	/// PlayerController despawns a collected pick-up from whichever of this pool and the coin pool
	/// has it spawned.
	/// </summary>
	public const string PowerupPoolName = "PowerupPool";
	public const string CoinPoolName = "CoinPool";

	/// <summary>
	/// CoinName also begins with PowerupPrefix, so a check for "P_" matches coins too.
	/// </summary>
	public const string ObstaclePrefix = "O_";
	public const string PowerupPrefix = "P_";
	public const string CoinName = "P_Coin";
	public const string LvmaoziName = "P_Lvmaozi";
	public const string DaliwanName = "P_Daliwan";
	public const string FloorName = "Floor";
	public const string SpawnerName = "Spawner";
}
