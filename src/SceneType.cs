/// <summary>
/// The street a run goes through; the first three have backdrop pools of their own.
/// </summary>
public enum SceneType
{
	tCity,
	tHutong,
	tReward,
	tRoom
}
