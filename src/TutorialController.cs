using UnityEngine;

/// <summary>
/// The first run's tutorial: its gesture hints stay until the runner has run the tutorial pattern,
/// which marks the mode's tutorial done and gives back input and full speed.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static TutorialController Current { get; private set; }

	public float length = 100;
	public GameObject gesture;

	void Awake()
	{
		Current = this;
	}

	void OnDestroy()
	{
		if (Current == this)
		{
			Current = null;
		}
	}

	public void StopShowGesture()
	{
		NGUITools.SetActive(gesture, false);
	}

	void Update()
	{
		if (GameManager.instance != null && GameManager.instance.GetCurDistance() > length)
		{
			if (GameAttribute.instance.isSinglePlay)
			{
				GameAttribute.instance.HasSingleTutorial = true;
			}
			else
			{
				GameAttribute.instance.HasTwoPlayersTutorial = true;
			}
			GameManager.instance.SetInputEnable(true);
			GameManager.instance.SetGameSpeed(1);
			Destroy(gameObject);
		}
	}
}
