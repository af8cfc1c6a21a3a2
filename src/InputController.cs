using UnityEngine;

/// <summary>
/// The runners' controls: the roll key (S) rolls both runners while input is enabled.
/// </summary>
public class InputController : MonoBehaviour
{
	public static InputController instance;

	bool inputEnable = true;

	void Awake()
	{
		instance = this;
	}

	public void SetInputEnable(bool enable)
	{
		inputEnable = enable;
	}

	void Update()
	{
		if (!inputEnable || GameManager.instance == null || GameManager.instance.isPause || !Input.GetKeyDown(KeyCode.S))
		{
			return;
		}
		foreach (PlayerController player in new[] { GameManager.instance.GetLeftPlayer(), GameManager.instance.GetRightPlayer() })
		{
			if (player != null)
			{
				player.Roll();
			}
		}
	}
}
