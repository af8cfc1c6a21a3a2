using System.Collections;
using UnityEngine;

/// <summary>
/// The run's screens: the HUD (each runner's score, coins and lives, the reward bar, the distance and
/// speed-up notices, the countdown), the start panel, the pause panel, the reward tutorial and the
/// end UI. Each is a prefab under Prefabs/UI/Game/, opened under the scene's UI root.
/// </summary>
public class GUIController : MonoBehaviour
{
	public static GUIController instance;

	const float NoticeTime = 2;

	GameObject hud;
	GameObject startPanel;
	GameObject pausePanel;
	GameObject rewardTutorial;
	int rewardValue;

	void Awake()
	{
		instance = this;
	}

	GameObject Open(string prefab)
	{
		GameObject go = Instantiate(Resources.Load("Prefabs/UI/Game/" + prefab)) as GameObject;
		GameObject root = GameObject.Find("UI Root");
		if (root != null)
		{
			go.transform.parent = root.transform;
		}
		return go;
	}

	void Close(ref GameObject go)
	{
		if (go != null)
		{
			Destroy(go);
		}
		go = null;
	}

	UILabel Label(string path)
	{
		return hud.transform.Find(path).GetComponent<UILabel>();
	}

	void OnButton(GameObject panel, string path, EventDelegate.Callback callback)
	{
		panel.transform.Find(path).GetComponent<UIButton>().onClick.Add(new EventDelegate(callback));
	}

	/// <summary>
	/// A fresh HUD for a new scene of the run; every panel closed.
	/// </summary>
	public void Init()
	{
		Close(ref startPanel);
		Close(ref pausePanel);
		Close(ref rewardTutorial);
		Close(ref hud);
		hud = Open("HUD");
		NGUITools.SetActive(hud.transform.Find("Right").gameObject, !GameAttribute.instance.isSinglePlay);
		NGUITools.SetActive(hud.transform.Find("Notice").gameObject, false);
		NGUITools.SetActive(hud.transform.Find("CountDown").gameObject, false);
		UpdateRewardValue(GameAttribute.instance.isRewardScene ? 10 : 0);
		NGUITools.SetActive(hud, false);
	}

	/// <summary>
	/// The start panel: start the run, or start it with the sprint.
	/// </summary>
	public void ShowStartShopUI()
	{
		startPanel = Open("StartUI");
		OnButton(startPanel, "Start", GameManager.instance.StartGame);
		OnButton(startPanel, "Sprint", StartWithSprint);
	}

	void StartWithSprint()
	{
		GameManager.instance.StartGame();
		GameManager.instance.UseOpeningSprint();
	}

	/// <summary>
	/// The run is on screen: the HUD shows, and the back key (or the app's pause) pauses the run.
	/// </summary>
	public void StartGameUI()
	{
		Close(ref startPanel);
		NGUITools.SetActive(hud, true);
		GameAttribute.instance.tagBack = 2;
	}

	/// <summary>
	/// The run's totals so far (earlier scenes of the run included) and the distance shown.
	/// </summary>
	public void UpdateLeftPlayerInfo()
	{
		ShowPlayer("Left", GameStateManager.LeftTotalScore, GameStateManager.LeftTotalCoin, GameManager.instance.GetLeftPlayer());
		Label("Distance").text = (int)GameStateManager.TotalDistance + "M";
	}

	public void UpdateRightPlayerInfo()
	{
		ShowPlayer("Right", GameStateManager.RightTotalScore, GameStateManager.RightTotalCoin, GameManager.instance.GetRightPlayer());
	}

	void ShowPlayer(string side, int score, int coin, PlayerController player)
	{
		Label(side + "/Score").text = score.ToString();
		Label(side + "/Coin").text = coin.ToString();
		Label(side + "/Life").text = player.life.ToString();
	}

	/// <summary>
	/// The reward bar, 0 to 10.
	/// </summary>
	public void UpdateRewardValue(int value)
	{
		rewardValue = value < 0 ? 0 : value > 10 ? 10 : value;
		hud.transform.Find("Reward").GetComponent<UIProgressBar>().value = rewardValue / 10f;
	}

	public void FullRewardValue()
	{
		UpdateRewardValue(10);
	}

	public void ShowCurrentDistance(int distance)
	{
		StartCoroutine(Notice(distance + "M"));
	}

	public void ShowSpeedUp()
	{
		StartCoroutine(Notice("Speed up!"));
	}

	IEnumerator Notice(string text)
	{
		GameObject notice = hud.transform.Find("Notice").gameObject;
		notice.GetComponent<UILabel>().text = text;
		NGUITools.SetActive(notice, true);
		yield return new WaitForSeconds(NoticeTime);
		if (notice != null && notice.GetComponent<UILabel>().text == text)
		{
			NGUITools.SetActive(notice, false);
		}
	}

	/// <summary>
	/// Counts seconds down on the HUD, then the game goes on.
	/// </summary>
	public void BeginCountDown(int seconds)
	{
		StartCoroutine(CountDown(seconds));
	}

	IEnumerator CountDown(int seconds)
	{
		GameObject countDown = hud.transform.Find("CountDown").gameObject;
		NGUITools.SetActive(countDown, true);
		for (int i = seconds; i > 0; i--)
		{
			countDown.GetComponent<UILabel>().text = i.ToString();
			yield return new WaitForSeconds(1);
		}
		NGUITools.SetActive(countDown, false);
		GameManager.instance.ResumeGame();
	}

	/// <summary>
	/// The pause panel: resume (after the countdown) or quit to Home.
	/// </summary>
	public void EnablePauseUI()
	{
		pausePanel = Open("PauseUI");
		OnButton(pausePanel, "Resume", GameManager.instance.Resume);
		OnButton(pausePanel, "Quit", GameManager.instance.Quit);
	}

	public void DisablePauseUI()
	{
		Close(ref pausePanel);
	}

	/// <summary>
	/// The reward scene's tutorial; a tap on it goes on.
	/// </summary>
	public void ShowRewardTutorial()
	{
		rewardTutorial = Open("RewardTutorialUI");
		OnButton(rewardTutorial, "Close", GameManager.instance.HideRewardTutorial);
	}

	public void HideRewardTutorial()
	{
		Close(ref rewardTutorial);
	}

	public void EnableEndUI()
	{
		NGUITools.SetActive(hud, false);
		Open("GameEndUI");
	}
}
