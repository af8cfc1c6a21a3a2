using UnityEngine;

/// <summary>
/// The end of a run: opens the mode's stats screen and hears the share's result.
/// </summary>
public class UIGameEndController : MonoBehaviour
{
	public static UIGameEndController instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		GameAttribute.DismissLoading();
		GameObject stats = Instantiate(Resources.Load(UIGameStatsController.UIKey + GameAttribute.instance.currentMode)) as GameObject;
		stats.transform.parent = transform;
	}

	public void onRespResult(int errCode)
	{
		Debug.Log("Share result " + errCode);
	}
}
