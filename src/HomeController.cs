using UnityEngine;

/// <summary>
/// The home screen: its music, and the menu's buttons that open the activities, rankings, settings
/// and shop. While it is open, a log-in may pop up the daily login reward.
/// </summary>
[RequireComponent(typeof(AudioManager))]
public class HomeController : MonoBehaviour
{
	public static HomeController instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		AudioManager.instance.PlayMusic("home", 1f);
	}

	public void OnActivityClicked()
	{
		Open("Prefabs/UI/Activity");
	}

	public void OnRankClicked()
	{
		Open("Prefabs/UI/Rank");
	}

	public void OnSettingClicked()
	{
		Open("Prefabs/UI/Setting");
	}

	public void OnShopClicked()
	{
		Open("Prefabs/UI/Shop/ShopUI");
	}

	void Open(string path)
	{
		Instantiate(Resources.Load(path));
	}
}
