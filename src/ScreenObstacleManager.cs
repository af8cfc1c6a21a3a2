using UnityEngine;

/// <summary>
/// The screen-covering obstacle ("caping") and the touches that wipe it away.
/// </summary>
public class ScreenObstacleManager : MonoBehaviour
{
	public static ScreenObstacleManager instance;

	bool caping;
	int touches;

	void Awake()
	{
		instance = this;
	}

	public bool IsInCaping
	{
		get { return caping; }
	}

	public void EndCaping()
	{
		caping = false;
	}

	public void StopCaping()
	{
		EndCaping();
		ClearTouch();
	}

	public void ClearTouch()
	{
		touches = 0;
	}
}
