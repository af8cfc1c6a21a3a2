/// <summary>
/// Finds the scene's shared components.
/// </summary>
public static class ComponentUtil
{
	public static GameManager GetGameManager()
	{
		return GameManager.instance;
	}
}
