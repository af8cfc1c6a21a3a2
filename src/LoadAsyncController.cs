using UnityEngine;

/// <summary>
/// Loads a scene behind a loading screen. In the LoadScene scene (startScene set) a new run begins:
/// the run's state is forgotten and the Game scene loads.
/// </summary>
public class LoadAsyncController : MonoBehaviour
{
	public static LoadAsyncController instance;

	public string startScene;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (!string.IsNullOrEmpty(startScene))
		{
			GameStateManager.Reset();
			StartLoadScene(startScene);
		}
	}

	public void StartLoadScene(string sceneName)
	{
		GameAttribute.ShowLoading();
		Application.LoadLevel(sceneName);
	}
}
