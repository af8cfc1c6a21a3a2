/// <summary>
/// Difficulty of the lane patterns, easiest first; it rises with the distance run.
/// </summary>
public enum GameLevel
{
	Stupid,
	Veasy,
	Easy,
	Normal,
	Hard
}
