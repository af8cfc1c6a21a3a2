/// <summary>
/// A run's totals across the scene reloads of the reward scene and the scene switch: what earlier
/// scenes banked plus what the current scene's runners hold now.
/// </summary>
public static class GameStateManager
{
	public static PlayerState leftPlayerState = new PlayerState();
	public static PlayerState rightPlayerState = new PlayerState();
	static float distance;

	static PlayerController Live(bool left)
	{
		if (GameManager.instance == null)
		{
			return null;
		}
		return left ? GameManager.instance.GetLeftPlayer() : GameManager.instance.GetRightPlayer();
	}

	public static float TotalDistance
	{
		get { return distance + (GameManager.instance == null ? 0 : GameManager.instance.GetDisplayDistance()); }
	}

	public static int LeftTotalScore
	{
		get { return leftPlayerState.score + (Live(true) == null ? 0 : Live(true).Score); }
	}

	public static int RightTotalScore
	{
		get { return rightPlayerState.score + (Live(false) == null ? 0 : Live(false).Score); }
	}

	public static int LeftTotalCoin
	{
		get { return leftPlayerState.coin + (Live(true) == null ? 0 : Live(true).Coin); }
	}

	public static int RightTotalCoin
	{
		get { return rightPlayerState.coin + (Live(false) == null ? 0 : Live(false).Coin); }
	}

	public static void PlusDistance(float value)
	{
		distance += value;
	}

	/// <summary>
	/// Forgets the run: the next Game scene starts a new one.
	/// </summary>
	public static void Reset()
	{
		distance = 0;
		leftPlayerState = new PlayerState();
		rightPlayerState = new PlayerState();
		GameConfig.isRunning = false;
	}
}
