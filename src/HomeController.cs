using UnityEngine;

/// <summary>
/// The home screen; while it is open, a log-in may pop up the daily login reward.
/// </summary>
public class HomeController : MonoBehaviour
{
	public static HomeController instance;

	void Awake()
	{
		instance = this;
	}
}
