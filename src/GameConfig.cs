using UnityEngine;

/// <summary>
/// Tuning of the run: level thresholds by distance, speeds and the tap trap's counts.
/// </summary>
public static class GameConfig
{
	/// <summary>
	/// A run is under way; it stays so across the reloads of the reward scene and the scene switch.
	/// </summary>
	public static bool isRunning = false;

	public static float runDistanceVeasyToEasyForSinglePlayer = 300;
	public static float runDistanceEasyToNormalForSinglePlayer = 1000;
	public static float runDistanceNormalToHardForSinglePlayer = 2000;

	public static float runDistanceStupidToVeasyForMultiPlayer = 200;
	public static float runDistanceVeasyToEasyForMultiPlayer = 500;
	public static float runDistanceEasyToNormalForMultiPlayer = 1200;
	public static float runDistanceNormalToHardForMultiPlayer = 2500;

	public static float runDistanceEasyToNormalForReward = 300;
	public static float runDistanceNormalToHardForReward = 600;

	/// <summary>
	/// 8 at the start, one more every 500 m, at most 14.
	/// </summary>
	public static float GetPlayerSpeed(float distance)
	{
		return Mathf.Min(8 + (int)(distance / 500), 14);
	}

	public static float GetObstacleSpeed(GameLevel level)
	{
		return 6 + 2 * (int)level;
	}

	/// <summary>
	/// Taps that move the tap trap to its first, second and third phase.
	/// </summary>
	public static Vector3 GetLiandianCount(GameLevel level)
	{
		switch (level)
		{
		case GameLevel.Stupid:
			return new Vector3(2, 5, 8);
		case GameLevel.Veasy:
			return new Vector3(3, 7, 12);
		case GameLevel.Easy:
			return new Vector3(3, 10, 20);
		case GameLevel.Normal:
			return new Vector3(5, 12, 24);
		default:
			return new Vector3(6, 15, 30);
		}
	}
}
