/// <summary>
/// What one runner has banked from the earlier scenes of a run.
/// </summary>
public class PlayerState
{
	public int life = 3;
	public int respawnTimes;
	public int score;
	public int coin;

	public void PlusScore(int value)
	{
		score += value;
	}

	public void PlusCoin(int value)
	{
		coin += value;
	}
}
