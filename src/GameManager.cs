/*
 * Runs one play session of a runner game. Start takes the opening sprint length and speed from
 * item and distance values and caches the object pools. InitialGame builds the RunnerSystem and
 * spawns one or two hidden players, then either starts at once or shows a tutorial or the start
 * shop. StartGame reveals the players, aims the camera and starts UpdatePlayerInfo, which every
 * 0.3 seconds refreshes the HUD, fills or drains the reward gauge and re-picks level and speed.
 * Entering or leaving the reward scene and swapping scenes all pause, fold the run into
 * GameStateManager and reload "Game", so anything that must survive a switch is kept there or in
 * GameAttribute.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using PathologicalGames;

[RequireComponent(typeof(PatternManager), typeof(RunnerSystem))]
[RequireComponent(typeof(GUIController))]
public class GameManager : MonoBehaviour {
	[HideInInspector]
	public float speed = 5;

	[HideInInspector]
	public int coinMultiply = 1;

	/// <summary>
	/// Starts true, so nothing counts as running until InitialGame clears it. SetGameSpeed, Pause
	/// and ToggleRewardScene all check it before acting.
	/// </summary>
	[HideInInspector]
	public bool isPause = true;

	[HideInInspector]
	public bool isGameOver;

	[HideInInspector]
	 public float openingSprintDuration = 1f;

	public bool canInput {get; set;}

	public delegate void ResumeGameNotify();
	public delegate void PauseGameNotify();
	public delegate void GameOverNotify();

	public delegate void EndOpeningSprintDelegate();

	public delegate void HandleFinishDownload(WWW www);

	/// <summary>
	/// EndOpeningSprint, PauseGame, ResumeGame and GameOver invoke these after a null check, so
	/// having no subscribers is allowed.
	/// </summary>
	public EndOpeningSprintDelegate endOpeningSprintDelegate;
	public ResumeGameNotify OnResumeNotify;
	public PauseGameNotify OnPauseNotify;
	public GameOverNotify OnGameOverNotify;

	public int numOfLiandian;
	public int numOfCaping;

	public GameObject debugInfo;

	/// <summary>
	/// Offset added to the left player's z position by GetDisplayDistance. RecordScore folds it
	/// into the total and zeroes it. EndOpeningSprint overwrites it so that the displayed distance
	/// lands on the item's value.
	/// </summary>
	private float distance;
   	/// <summary>
   	/// Time.time when the reward run began or was last refilled. Zero means no reward run, and
   	/// UpdatePlayerInfo checks for that before shifting this time during pauses.
   	/// </summary>
   	private float rewardStartTime;
	/// <summary>
	/// Number of seconds the reward gauge takes to drain from full to empty.
	/// </summary>
	private float rewardDuration = 20f;
	/// <summary>
	/// Total distance the run must pass before UpdatePlayerInfo shows the next distance banner. It
	/// is raised by 500 each time.
	/// </summary>
	private int nextShowDistance = 500;

	#region[ Unity Method ]
	/// <summary>
	/// Set in Awake, so the most recently awakened GameManager is the one that other code reaches.
	/// </summary>
	public static GameManager instance;
	private void Awake ()
	{
		instance = this;
	}

	public CameraFollow cameraFollow;
	public GameObject	pool;
	[HideInInspector]
	public LiandianObject curLiandianObj;

	PatternManager patternManager;
	public RunnerSystem runnerSystem;
	#endregion

	#region[ Attribute ]
	GUIController guiController;
	AudioManager audioManager;
	GameAttribute gameAttribute;
	InputController inputController;
	private ScreenObstacleManager screenObstacleManager;

	private PlayerController playerControllerLeft;
	private PlayerController playerControllerRight;
	public PlayerController playerControllerHost;

	private GameLevel gameLevel;
	#endregion

	void Start ()
	{
		GameAttribute.instance.tagBack = 0;

		int openingSprintValue = GameAttribute.instance.GetNormalValue(501);
		// The duration starts at 1 second and gains the normal value of item 501. With a value of
		// 3, the sprint lasts 4 seconds, counted down in 0.1 second steps by CountDownOpeningSprint.
		openingSprintDuration += openingSprintValue;

		CheckGameLevel ();
		speed = GameConfig.GetPlayerSpeed(GameStateManager.TotalDistance);
		// Integer division rounds the total down to a multiple of 500 and then adds 500. For
		// example, 1234 becomes 1000 + 500 = 1500, so no banner is shown for a mark already passed
		// before this scene loaded.
		nextShowDistance = (int)GameStateManager.TotalDistance / 500 * 500 + 500;
		// The five pools are kept so that DespawnAllObjects can empty them when this object is
		// destroyed.
		backdropPool_ = PoolManager.Pools["BackdropPool"];
		obstaclePool_ = PoolManager.Pools["ObstaclePool"];
		powerupPool_ = PoolManager.Pools["PowerupPool"];
		coinPool_ = PoolManager.Pools["CoinPool"];
		fxPool_ = PoolManager.Pools["FxPool"];
	}

	void OnDestroy()
	{
		// The global game speed is reset before leaving, even while paused, because it is state that
		// outlasts this object.
		GameAttribute.SetGameSpeed(1);
		// Returns every spawned object to its pool, so the next scene load starts with empty
		// pools.
		DespawnAllObjects();
	}

	/// <summary>
	/// Keyboard shortcuts. Keys 1 to 3 use the opening sprint or a shield. Keys 4 to 6, C, V, F and
	/// G grant power-ups with no source object. M calls SetAgeless(3). H, K and J drive the reward
	/// and scene switches, and R cycles the scene type.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			UseOpeningSprint();   
		}

		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			UseOpeningShield(playerControllerLeft);
		}

		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			UseOpeningShield(playerControllerRight);
		}

		if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Adiwang, null);
		}

		if(Input.GetKeyDown(KeyCode.Alpha5))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Tiekucha, null);
		}

		if(Input.GetKeyDown(KeyCode.Alpha6))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Zhangyu, null);
		}
  
		if (Input.GetKeyDown(KeyCode.C))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Chouma, null);
		}

		if (Input.GetKeyDown(KeyCode.V))
		{
			playerControllerRight.CollectPowerUp(PowerUpType.Chouma, null);
		}

		if (Input.GetKeyDown(KeyCode.M))
		{
			playerControllerLeft.SetAgeless(3);
		}

		if(Input.GetKeyDown(KeyCode.F))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Fangdumianju, null);
		}

		if(Input.GetKeyDown(KeyCode.G))
		{
			playerControllerRight.CollectPowerUp(PowerUpType.Fangdumianju, null);
		}

		if (Input.GetKeyDown(KeyCode.H))
		{
			ToggleRewardScene(!GameAttribute.instance.isRewardScene);
		}
		if (Input.GetKeyDown(KeyCode.K))
		{
			ToggleScene();
		}
		if (Input.GetKeyDown(KeyCode.J))
		{
			if (GameAttribute.instance.isRewardScene)
			{
				AddRewardTime();
			}
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			SceneType tSceneType = runnerSystem.curSceneType;
			// Adds one to the scene type's integer value, wrapping 2 back to 0, so repeated
			// presses step through the first three SceneType values.
			runnerSystem.SetSceneType((SceneType)(((int)tSceneType + 1) % 3));
		}
	}

	void FixedUpdate()
	{
		// Each physics step, the left player's z position is what advances the runner system's
		// track position.
		if ((runnerSystem != null) && (playerControllerLeft != null))
		{
			runnerSystem.UpdateCurPos(playerControllerLeft.transform.position.z);
		}
	}
    
    /// <summary>
    /// tagBack is 2 only after ResumeGame has run, and Start and GameOver reset it to 0.
    /// Backgrounding the app therefore pauses only a resumed, running game with no tutorial open.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        //如果按home键隐藏游戏， 提示暂停游戏
        if (pauseStatus &&GameAttribute.instance.tagBack == 2 &&
            TutorialController.Current == null && GameConfig.isRunning) {
            Pause();
        }
    }
	#region[ Main ]


	/// <summary>
	/// The line pool is cleared before PatternManager.Init starts as a coroutine with the supplied
	/// Lua object.
	/// </summary>
	public void InitPatternSource(object lua)
	{
		
		UnityEngine.Debug.Log ("InitPatternSource");

		patternManager = PatternManager.instance;
		patternManager.ClearLinePool ();
		StartCoroutine (patternManager.Init(lua));
	}

	public void InitialGame() {
		// Each call adds a new RunnerSystem component and makes it the static instance.
		runnerSystem = gameObject.AddComponent<RunnerSystem>();
		RunnerSystem.instance = runnerSystem;

		guiController = GUIController.instance;
		audioManager = AudioManager.instance;
		gameAttribute = GameAttribute.instance;
		inputController = InputController.instance;
		screenObstacleManager = ScreenObstacleManager.instance;

		// Players left from an earlier call are destroyed first, so repeated initialisation never
		// leaves extra players in the scene.
		if (playerControllerLeft != null) {
			Destroy (playerControllerLeft.gameObject);
			playerControllerLeft = null;
		}
		if (playerControllerRight != null) {
			Destroy (playerControllerRight.gameObject);
			playerControllerRight = null;
		}
		// resetting game things
		guiController.Init ();

		//init Scene
		if (!GameAttribute.instance.isRewardScene) {
			// The scene swap flag survives only into the reward scene. A normal run always starts
			// with it cleared.
			GameAttribute.instance.shouldSwipScene = false;
		}
		// Only the city and hutong values are passed on. Any other CurrentScene leaves the runner
		// system with its own scene type.
		if (GameAttribute.instance.CurrentScene == SceneType.tCity) {
			runnerSystem.SetSceneType (SceneType.tCity);
		} else if (GameAttribute.instance.CurrentScene == SceneType.tHutong) {
			runnerSystem.SetSceneType (SceneType.tHutong);
		}
		//初始加载所有循环的场景模块
		runnerSystem.Init ();

		// Resets the per-run counters. isPause must be false before the SetGameSpeed call below,
		// because SetGameSpeed does nothing while paused.
		coinMultiply = 1;
		distance = 0;
		isPause = false;
		isGameOver = false;
		numOfLiandian = 0;
		numOfCaping = 0;
		rewardStartTime = 0;
		canInput = true;
		// InitPlayer leaves the players hidden. SetCamera, called from StartGame, is what shows
		// them.
		InitPlayer ();


		instance.SetGameSpeed (1);
		// When a run is already flagged as running, as it is once StartGame has run, the reloaded
		// scene starts straight away and skips the tutorial and shop. A reward run also starts its
		// 20 second clock here.
		if (GameConfig.isRunning) {
			if (GameAttribute.instance.isRewardScene) {
				rewardStartTime = Time.time;
			}
			StartGame();
		}
		else if (gameAttribute.isSinglePlay) {
			// A first single-player game places the gesture tutorial at z 30 and opens an alert
			// whose callbacks are StartGame and SkipTutorial. Otherwise the start shop appears and
			// the game waits for it.
			if(!GameAttribute.instance.HasSingleTutorial) {
				GameObject prefab = Resources.Load("Prefabs/Tutorial/tutorial_single_gesture") as GameObject;
				GameObject uifxGo = Instantiate(prefab) as GameObject;
				uifxGo.transform.position = new Vector3(0, 0, 30);
				GameAttribute.ShowAlert(StringManager.Instance.stringMapper.teach_ing, StringManager.Instance.stringMapper.confirm, new EventDelegate(StartGame), new EventDelegate(SkipTutorial), true);
			}
			else {
				guiController.ShowStartShopUI();
			}
			// Sends analytics events for the mode and for the character. In two-player mode the
			// character is recorded as both ids joined by an underscore, for example "3_5".
			Umeng.Analytics.Event("game_type", StringManager.Instance.stringMapper.single_mode);
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["type"] = StringManager.Instance.stringMapper.single_mode;
			dict["player_type"] = GameAttribute.instance.leftId.ToString();
			Umeng.Analytics.Event("player_type", dict);
		}
		else {
			if(!GameAttribute.instance.HasTwoPlayersTutorial) {
				GameObject prefab = Resources.Load("Prefabs/Tutorial/tutorial_multi_gesture") as GameObject;
				GameObject uifxGo = Instantiate(prefab) as GameObject;
				uifxGo.transform.position = new Vector3(0, 0, 30);
				GameAttribute.ShowAlert(StringManager.Instance.stringMapper.teach_ing, StringManager.Instance.stringMapper.confirm, new EventDelegate(StartGame), new EventDelegate(SkipTutorial), true);
			}
			else {
				guiController.ShowStartShopUI();
			}
			Umeng.Analytics.Event("game_type", StringManager.Instance.stringMapper.double_mode);
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["type"] = StringManager.Instance.stringMapper.double_mode;
			dict["player_type"] = GameAttribute.instance.leftId + "_" + GameAttribute.instance.rightId;
			Umeng.Analytics.Event("player_type", dict);
		}

		//回收没用的内存
        Util.ClearMemory();
	}

	/// <summary>
	/// Loading runs as a coroutine. Callers learn it has finished only through the optional Lua
	/// callback.
	/// </summary>
	public void AddObjectIntoPool (string poolName, string bundleName, string prefabTableName, object lua)
	{
		StartCoroutine (LoadPoolAsset( poolName, bundleName, prefabTableName, lua));	
	}


	/// <summary>
	/// Only the hutong scene loads the asset bundle. In other scenes the coroutine waits one frame
	/// and then calls the callback.
	/// </summary>
	IEnumerator LoadPoolAsset(string poolName, string bundleName, string prefabTableName, object lua){
		if (GameAttribute.instance.CurrentScene == SceneType.tHutong) {
			string url = Util.LocalAssetBundleURL (bundleName);
			WWW asset = new WWW (url);
			yield return asset;
			if (asset.assetBundle != null) {
				SpawnPool pool = PoolManager.Pools [poolName];
				if (pool == null) {
					UnityEngine.Debug.LogError ("there is no pool instance in this scene!");
				}

				LocalLuaBridge bridge = gameObject.GetComponent<LocalLuaBridge> (); 

				LuaTable t = (LuaTable)bridge.lua [prefabTableName];
				if (bridge == null) {
					UnityEngine.Debug.LogError ("No LocalLuaBridge component !");
				}
				if (t == null) {
					UnityEngine.Debug.LogError (" no this global table in lua !");
				}
				// Each value in the named Lua table is an asset name in the bundle. Each becomes a
				// PrefabPool that is added to the pool's option list and created in the pool.
				foreach (string assetName in t.Values) {
					GameObject go = asset.assetBundle.Load (assetName, typeof(GameObject)) as GameObject;
					PrefabPool prefabPool = new PrefabPool (go.transform);
					pool._perPrefabPoolOptions.Add (prefabPool);
					pool.CreatePrefabPool (prefabPool);
				}
				// Unload(false) releases the bundle itself but keeps the prefabs already loaded
				// from it, which the new prefab pools still use.
				asset.assetBundle.Unload (false);

				// The callback runs only after every prefab is registered. If the bundle fails to
				// load, the callback is not called.
				if (lua != null) {
					LuaFunction func = (LuaFunction)lua;
					func.Call ();
				}
			}
		} else {
			yield return 0;	
			if (lua != null) {
				LuaFunction func = (LuaFunction)lua;
				func.Call ();
			}
		}
	}

	/// <summary>
	/// The left player is always spawned, from "Player_" plus its id. It stands in the middle
	/// alone, or on the left when a right player is spawned too.
	/// </summary>
	private void InitPlayer() {
		playerControllerLeft = null;
		playerControllerRight = null;
		GameObject go = Instantiate(Resources.Load("Prefabs/Player/Player_" + GameAttribute.instance.leftId) as GameObject,
		                  Vector3.zero, Quaternion.identity) as GameObject;
		playerControllerLeft = go.GetComponent<PlayerController>();
		playerControllerLeft.skinId = GameAttribute.instance.leftId;
		playerControllerLeft.positionStand = PlayerController.Position.Middle;
		playerControllerHost = playerControllerLeft;
		// Outside the reward scene, lives and respawn counts come back from GameStateManager,
		// where the scene switches saved them before reloading.
		if (!GameAttribute.instance.isRewardScene) {
			playerControllerLeft.life = GameStateManager.leftPlayerState.life;
			playerControllerLeft.respawnTimes = GameStateManager.leftPlayerState.respawnTimes;
		}
		if (!gameAttribute.isSinglePlay) {
			GameObject goR = Instantiate(Resources.Load("Prefabs/Player/Player_" + GameAttribute.instance.rightId) as GameObject,
				                             Vector3.zero, Quaternion.identity) as GameObject;
			playerControllerRight = goR.GetComponent<PlayerController>();
			playerControllerRight.skinId = GameAttribute.instance.rightId;
			playerControllerLeft.positionStand = PlayerController.Position.Left;
			playerControllerRight.positionStand = PlayerController.Position.Right;
			if (!GameAttribute.instance.isRewardScene) {
				playerControllerRight.life = GameStateManager.rightPlayerState.life;
				playerControllerRight.respawnTimes = GameStateManager.rightPlayerState.respawnTimes;
			}
		}
		if (GameAttribute.instance.isRewardScene) {
			if (GameAttribute.instance.isSinglePlay) {
				playerControllerLeft.IsHost = true;
			} else  {
				// In two-player reward runs the higher HetiPriority becomes host and the camera
				// target. A tie goes to the right player because the test is strict; for example,
				// priorities 2 and 2 make the right player host.
				if (playerControllerLeft.HetiPriority > playerControllerRight.HetiPriority) {
					playerControllerLeft.IsHost = true;
					playerControllerRight.IsHost = false;
					playerControllerHost = playerControllerLeft;
				} else {
					playerControllerLeft.IsHost = false;
					playerControllerRight.IsHost = true;
					playerControllerHost = playerControllerRight;
				}
			}
		}

		if (playerControllerLeft != null) {
			playerControllerLeft.Hide();
		}
		if (playerControllerRight != null) {
			playerControllerRight.Hide();
		}
	}

	/// <summary>
	/// Shows the players and aims the main camera. Single-player and reward runs follow the host
	/// alone, and two-player runs follow both players.
	/// </summary>
	private void SetCamera() {
		if (playerControllerLeft != null) {
			playerControllerLeft.Show();
		}
		if (playerControllerRight != null) {
			playerControllerRight.Show();	
		}

		CameraFollow follow = Camera.main.transform.GetComponent<CameraFollow>();	 
		if (GameAttribute.instance.isSinglePlay || GameAttribute.instance.isRewardScene) {
			follow.followSingle = true;
			follow.LeftTarget = playerControllerHost.transform;
		}
		else {
			follow.followSingle = false;
			follow.LeftTarget = playerControllerLeft.transform;
			follow.RightTarget = playerControllerRight.transform;
		}
	}

	/// <summary>
	/// Spawns both players and picks the host by HetiPriority, with ties going to the right player.
	/// Only the host's standing position is set.
	/// </summary>
	private void InitHetiPlayer() {
		playerControllerLeft = null;
		playerControllerRight = null;
		GameObject goL = Instantiate(Resources.Load("Prefabs/Player/Player_" + GameAttribute.instance.leftId) as GameObject,
		                             Vector3.zero, Quaternion.identity) as GameObject;
		playerControllerLeft = goL.GetComponent<PlayerController>();
		playerControllerLeft.skinId = GameAttribute.instance.leftId;

		GameObject goR = Instantiate(Resources.Load("Prefabs/Player/Player_" + GameAttribute.instance.rightId) as GameObject,
		                             Vector3.zero, Quaternion.identity) as GameObject;
		playerControllerRight = goR.GetComponent<PlayerController>();
		playerControllerRight.skinId = GameAttribute.instance.rightId;

		if (playerControllerLeft.HetiPriority > playerControllerRight.HetiPriority) {
			playerControllerLeft.IsHost = true;
			playerControllerRight.IsHost = false;
			playerControllerHost = playerControllerLeft;
		} else  {
			playerControllerLeft.IsHost = false;
			playerControllerRight.IsHost = true;
			playerControllerHost = playerControllerRight;
		}
		playerControllerHost.positionStand = PlayerController.Position.Middle;
	}

	/// <summary>
	/// Flags the run as running, so a later reload of the scene skips straight to play.
	/// </summary>
	public void StartGame() {
		GameConfig.isRunning = true;
		SetCamera();
		guiController.StartGameUI();
		audioManager.PlayCity();
		StartCoroutine(UpdatePlayerInfo());
		// Players on PlayerLayer stop colliding with each other, so the two runners can overlap.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerLayer"), LayerMask.NameToLayer("PlayerLayer"));

		// The reward tutorial appears once, one second into a reward run, and HideRewardTutorial
		// marks it as seen.
		if (GameAttribute.instance.isRewardScene && !GameAttribute.instance.HasShakeTutorial)
			Invoke ("ShowRewardTutorial", 1f);
	}

	private void ShowRewardTutorial ()
	{
		// Pauses first so the run stands still while the tutorial is on screen.
		PauseGame ();
		guiController.ShowRewardTutorial ();
	}

	public void HideRewardTutorial ()
	{
		guiController.HideRewardTutorial ();
		ResumeGame ();

		GameAttribute.instance.HasShakeTutorial = true;
	}

	/// <summary>
	/// Freezes the players, stops all audio and notifies subscribers. Input is left as it is, and
	/// only Pause turns it off.
	/// </summary>
	private void PauseGame() {
		isPause = true;

        if (playerControllerLeft != null) {
			playerControllerLeft.Pause();
		}
		if (playerControllerRight != null) {
			playerControllerRight.Pause();
		}
		AudioManager.instance.StopMusic();
		AudioManager.instance.StopSound();
		if (OnPauseNotify != null) {
			OnPauseNotify();
		}
	}

	/// <summary>
	/// Clears both the pause and game-over flags. Input comes back only when no tutorial is active.
	/// Music restarts one second later through Invoke, and tagBack is set to 2 so that
	/// backgrounding can pause the game.
	/// </summary>
	public void ResumeGame() {
		isPause = false;
        isGameOver = false;
        if (playerControllerLeft != null) {
			playerControllerLeft.Resume();
		}
		if (playerControllerRight != null) {
			playerControllerRight.Resume();
		}
		if (TutorialController.Current == null) {
			inputController.SetInputEnable(true);
		}
		Invoke("ResumeMusic", 1);
		GameAttribute.instance.tagBack = 2;
		if (OnResumeNotify != null) {
			OnResumeNotify();
		}
	}

	private void ResumeMusic() {
		AudioManager.instance.StartMusic();
	}

	/// <summary>
	/// In a reward run, game over only leaves the reward scene and the run goes on. Otherwise it
	/// freezes the game, stops caping, resets tagBack and shows the end UI.
	/// </summary>
	public void GameOver() {
		if (GameAttribute.instance.isRewardScene) {
			ToggleRewardScene(false);
		}
		else {
			isGameOver = true;
			PauseGame();
			screenObstacleManager.StopCaping();
			GameAttribute.instance.tagBack = 0;
			if(GUIController.instance != null)
				GUIController.instance.EnableEndUI();
			if (OnGameOverNotify != null) {
				OnGameOverNotify();
			}
		}
	}

	/// <summary>
	/// The right player is moved to the left player's z position so both restart side by side.
	/// Input stays off until something re-enables it, such as ResumeGame.
	/// </summary>
	public void Respawn() {
		if (playerControllerLeft != null) {
			playerControllerLeft.Respawn();
		}
		if (playerControllerRight != null) {
			Vector3 pos = playerControllerLeft.transform.position;
			Vector3 right_pos = playerControllerRight.transform.position;
			playerControllerRight.transform.position = new Vector3(right_pos.x, right_pos.y, pos.z);
			playerControllerRight.Respawn();
		}
		guiController.BeginCountDown(3);
		inputController.SetInputEnable(false);
	}

	/// <summary>
	/// Clears the scene swap flags and the saved state before loading Home, so the next run starts
	/// from zero.
	/// </summary>
	public void Quit() {
		GameAttribute.instance.shouldSwipScene = false;
		GameAttribute.instance.bSwipedScene = false;
		GameStateManager.Reset();
		Application.LoadLevel("Home");
	}

	/// <summary>
	/// The isPause guard keeps repeated calls from opening the pause UI more than once.
	/// </summary>
	public void Pause() {
		if (!isPause) {
			PauseGame();
			inputController.SetInputEnable(false);
			guiController.EnablePauseUI();
		}
	}

	/// <summary>
	/// The game does not resume here. It closes the pause UI and starts a 3 second countdown
	/// instead.
	/// </summary>
	public void Resume() {
		if (isPause) {
			guiController.DisablePauseUI();
			guiController.BeginCountDown(3);
		}
	}

	/// <summary>
	/// Loops for the lifetime of this object. Each active pass waits 0.3 seconds, and while the
	/// game is paused or over it checks once per frame.
	/// </summary>
	IEnumerator UpdatePlayerInfo()
	{
		while(true)
		{
			if (GameConfig.isRunning && !isPause && !isGameOver) {
				yield return new WaitForSeconds(0.3f);
				if (playerControllerLeft != null) {
					guiController.UpdateLeftPlayerInfo();
				}
				if (playerControllerRight != null) {
					guiController.UpdateRightPlayerInfo();
				}
				// The flags are checked again because the game can pause or end during the 0.3
				// second wait.
				if (!isPause && !isGameOver) {
					if (!GameAttribute.instance.isRewardScene) {
						int numOfCoin = playerControllerLeft.Coin;
						if (playerControllerRight != null) {
							numOfCoin += playerControllerRight.Coin;
						}
						int rewardValue = 0;
						// The gauge fills from the combined coins, needing 200 coins for one
						// player or 300 for two. For example, 150 coins in two-player mode gives
						// 150*10/300 = 5, and 199 coins for one player gives 9. Reaching 10 enters
						// the reward scene.
						int fullValue = 200;
						if (!GameAttribute.instance.isSinglePlay) {
							fullValue = 300;
						}

						if (numOfCoin < fullValue) {
							rewardValue = numOfCoin * 10 / fullValue;
						} else {
							rewardValue = 10;
						}

						guiController.UpdateRewardValue (rewardValue);
						if (rewardValue == 10) {
							ToggleRewardScene (true);
						}
					} else {
						// The reward gauge drains linearly over 20 seconds. At 0 seconds the rate
						// is 1.05 and the gauge shows 10. At 10 seconds it shows (int)5.5 = 5, and
						// after about 19 seconds it shows 0. The reward scene is left once 20
						// seconds have passed.
						float curtime = Time.time - rewardStartTime;

						float rate = 1;
						if (curtime < rewardDuration){
							rate = 1.05f - (curtime / rewardDuration);

						}else{
							rate = 0;
						}
						guiController.UpdateRewardValue ( (int)(rate * 10));
						if (rate == 0) {
							ToggleRewardScene (false);
						}
					}
				}
				CheckGameLevel();
				CheckGameSpeed();
				if (!isPause && !GameAttribute.instance.isRewardScene) {
					float displayDistance = GameStateManager.TotalDistance;
					if (displayDistance > nextShowDistance) {
						// The banner shows the distance rounded down to hundreds, for example 1520
						// becomes 1500. The threshold rises by 500 per pass, so at most one banner
						// is shown per check.
						guiController.ShowCurrentDistance((int)displayDistance / 100 * 100);
						nextShowDistance += 500;
					}
				}
			}
			else {
				// While paused during a reward run, the start time is pushed forward by each
				// frame's delta, so paused time does not count against the 20 second drain.
				if (GameConfig.isRunning && rewardStartTime != 0)
					rewardStartTime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Level bands use inclusive upper bounds. Reward runs use the displayed distance and three
	/// levels, single-player uses the total distance and four levels, and two-player uses five.
	/// Every branch clears the line pool, even when the level stays the same.
	/// </summary>
	private void CheckGameLevel() {
		double dis = 0;
		if (GameAttribute.instance.isRewardScene) {
			dis = GetDisplayDistance();
			if (dis <= GameConfig.runDistanceEasyToNormalForReward)
			{
				gameLevel = GameLevel.Easy;
				PatternManager.instance.ClearLinePool();
			}
			else if (dis <= GameConfig.runDistanceNormalToHardForReward)
			{
				gameLevel = GameLevel.Normal;
				PatternManager.instance.ClearLinePool();
			}
			else {
				gameLevel = GameLevel.Hard;
				PatternManager.instance.ClearLinePool();
			}
		}
		else {
			dis = GameStateManager.TotalDistance;
			if (GameAttribute.instance.isSinglePlay) {
				if (dis <= GameConfig.runDistanceVeasyToEasyForSinglePlayer)
				{
					gameLevel = GameLevel.Veasy;
					PatternManager.instance.ClearLinePool();
				}
				else if (dis <= GameConfig.runDistanceEasyToNormalForSinglePlayer)
				{
					gameLevel = GameLevel.Easy;
					PatternManager.instance.ClearLinePool();
				}
				else if (dis <= GameConfig.runDistanceNormalToHardForSinglePlayer)
				{
					gameLevel = GameLevel.Normal;
					PatternManager.instance.ClearLinePool();
				}
				else {
					gameLevel = GameLevel.Hard;
					PatternManager.instance.ClearLinePool();
				}
			}
			else {
				if (dis <= GameConfig.runDistanceStupidToVeasyForMultiPlayer)
				{
					gameLevel = GameLevel.Stupid;
					PatternManager.instance.ClearLinePool();
				}
				else if (dis <= GameConfig.runDistanceVeasyToEasyForMultiPlayer)
				{
					gameLevel = GameLevel.Veasy;
					PatternManager.instance.ClearLinePool();
				}
				else if (dis <= GameConfig.runDistanceEasyToNormalForMultiPlayer)
				{
					gameLevel = GameLevel.Easy;
					PatternManager.instance.ClearLinePool();
				}
				else if (dis <= GameConfig.runDistanceNormalToHardForMultiPlayer)
				{
					gameLevel = GameLevel.Normal;
					PatternManager.instance.ClearLinePool();
				}
				else {
					gameLevel = GameLevel.Hard;
					PatternManager.instance.ClearLinePool();
				}
			}
		}
	}

	/// <summary>
	/// Reward runs always use speed 9. Otherwise the speed follows the total distance, and the
	/// speed-up notice appears only when the new speed is higher.
	/// </summary>
	private void CheckGameSpeed() {
		if (GameAttribute.instance.isRewardScene) {
			speed = 9f;
			return ;
		}

		// This local variable hides the distance field, so this method reads and writes only the
		// total distance.
		float distance = GameStateManager.TotalDistance;
		float newSpeed = GameConfig.GetPlayerSpeed(distance);
		if (newSpeed > speed) {
			guiController.ShowSpeedUp();
		}
		speed = newSpeed;
	}

	public PlayerController GetLeftPlayer() {
		return playerControllerLeft;
	}

	public PlayerController GetRightPlayer() {
		return playerControllerRight;
	}

	/// <summary>
	/// Returns the other player, or null when self is null, is not one of the two players, or has
	/// no partner in single-player mode.
	/// </summary>
	public PlayerController GetParterner (PlayerController self) {
		if (self == null) {
			return null;
		}
		if (self == playerControllerLeft) {
			return playerControllerRight;
		} else if (self == playerControllerRight) {
			return playerControllerLeft;
		}
		return null;
	}

	//使用加速药水和免白镜状态的玩家其中只要有一人的，速度就为加速药水速度 // 免白镜状态下速度两倍
	public float GetPlayerSpeed() {
		// Sprint on either player gives a fixed 20 whatever the distance. Otherwise Adiwang on
		// either player doubles the base speed, for example 6 becomes 12.
		if (playerControllerLeft != null && playerControllerLeft.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint || 
				playerControllerRight != null && playerControllerRight.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint) {
			return 20f;
		}
		else if (playerControllerLeft != null && playerControllerLeft.GetCurPowerUpType() == PowerUpType.Adiwang || 
				 playerControllerRight != null && playerControllerRight.GetCurPowerUpType() == PowerUpType.Adiwang) {
			return speed * 2;
		}
		return speed;
	}

	/// <summary>
	/// Returns zero when there is no left player yet.
	/// </summary>
	public float GetCurDistance() {
		if (playerControllerLeft != null) {
			return playerControllerLeft.transform.position.z;
		}
		return 0;
	}

	public float GetDisplayDistance ()
	{
		return distance + GetCurDistance();
	}

	/// <summary>
	/// Calls are ignored while paused. InitialGame clears isPause before it calls this.
	/// </summary>
	public void SetGameSpeed(float speed) {
		if (!isPause) {
			GameAttribute.SetGameSpeed(speed);
		}
	}

	public GameLevel GetCurGameLevel() {
		return gameLevel;
	}

	/// <summary>
	/// Marks both tutorials as seen and reloads the Game scene.
	/// </summary>
	public void SkipTutorial() {
		if (GameAttribute.instance != null) {
			GameAttribute.instance.HasSingleTutorial = true;
			GameAttribute.instance.HasTwoPlayersTutorial = true;
			LoadAsyncController.instance.StartLoadScene("Game");
		}
	}

	public void SetInputEnable(bool enable) {
		inputController.SetInputEnable(enable);
	}

	public void ShakeCamera() {
		if (cameraFollow != null) {
			cameraFollow.ActiveShake();
		}
	}

	public bool IsInAdiwang() {
		if (playerControllerLeft != null && playerControllerLeft.GetCurPowerUpType() == PowerUpType.Adiwang || 
		    playerControllerRight != null && playerControllerRight.GetCurPowerUpType() == PowerUpType.Adiwang) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The sprint is allowed when the left player exists and has no opening power-up, and the right
	/// player, if there is one, has none either. Both players then sprint, and one countdown ends
	/// the sprint for both.
	/// </summary>
	public void UseOpeningSprint() {
		bool canUse = false;
		if ((playerControllerLeft != null && playerControllerLeft.GetCurOpeningPowerUpType() == OpeningPowerUpType.Null)) {
			canUse = true;
		}
		if ((playerControllerRight != null && playerControllerRight.GetCurOpeningPowerUpType() != OpeningPowerUpType.Null)) {
			canUse = false;
		}

		if (canUse && playerControllerLeft != null) {
			playerControllerLeft.UseOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}
		if (canUse && playerControllerRight != null) {
			playerControllerRight.UseOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}

		if (canUse) {
			hasEndSprint = false;
			StartCoroutine(CountDownOpeningSprint());
		}
	}

	/// <summary>
	/// Cleared when a sprint starts and set by EndOpeningSprint. This is what ends the countdown
	/// coroutine's outer loop.
	/// </summary>
	private bool hasEndSprint;
	// 结束加速药水的加速状态
	private void EndOpeningSprint() {
		if (playerControllerLeft != null) {
			playerControllerLeft.EndOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}
		if (playerControllerRight != null) {
			playerControllerRight.EndOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}

		// When item 501 returns a positive value, the offset is set so the displayed distance
		// equals that value. For example, a value of 300 at z 120 gives an offset of 180, so the
		// display reads 300.
		int magicDistance = GameAttribute.instance.GetNormalValue(501);
		ItemNormal saveItemSpeed = (ItemNormal)ItemManager.Instance.GetItemById(501);
		if (saveItemSpeed.CostDesList(magicDistance) > 0)
		{
			distance = saveItemSpeed.CostDesList(magicDistance) - GetCurDistance();
		}

		if (endOpeningSprintDelegate != null) {
			endOpeningSprintDelegate();
		}
		hasEndSprint = true;
	}

	/// <summary>
	/// Counts down only unpaused time, in 0.1 second steps. A duration of 4 takes 40 steps, about 4
	/// seconds of play, and the sprint ends at the first step where the duration reaches zero or
	/// below.
	/// </summary>
	private IEnumerator CountDownOpeningSprint()
	{
		while (!hasEndSprint)
		{
			while (isPause)
			{
				yield return new WaitForSeconds(0.1f);
			}

			while (!isPause && !isGameOver)
			{
				openingSprintDuration -= 0.1f;

				yield return new WaitForSeconds(0.1f);

				if (openingSprintDuration <= 0)
				{
					EndOpeningSprint();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when there is no player, for example the right player in single-player mode.
	/// </summary>
	public void UseOpeningShield(PlayerController user) {
		if (user != null) {
			user.UseOpeningPowerup(OpeningPowerUpType.Opening_Shield);
		}
	}

	public void LeftPlayerUseOpeningShield() {
		if (playerControllerLeft != null) {
			playerControllerLeft.UseOpeningPowerup(OpeningPowerUpType.Opening_Shield);
		}
	}

	public void RightPlayerUseOpeningShield() {
		if (playerControllerRight != null) {
			playerControllerRight.UseOpeningPowerup(OpeningPowerUpType.Opening_Shield);
		}
	}

	/// <summary>
	/// Looks only at the left player. UseOpeningSprint gives the sprint to both players at the same
	/// time.
	/// </summary>
	public bool IsSprinting() {
		if (playerControllerLeft != null && playerControllerLeft.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint) {
			return true;
		}
		return false;
	}

	#endregion

	#region[ spawn pool ]
	private SpawnPool backdropPool_;
	private SpawnPool obstaclePool_;
	private SpawnPool powerupPool_;
	private SpawnPool coinPool_;
	private SpawnPool fxPool_;

	/// <summary>
	/// The null checks cover pools that were never cached because Start did not run.
	/// </summary>
	private void DespawnAllObjects() {
		if (backdropPool_ != null) {
			backdropPool_.DespawnAll();
		}
		if (obstaclePool_ != null) {
			obstaclePool_.DespawnAll();
		}
		if (powerupPool_ != null) {
			powerupPool_.DespawnAll();
		}
		if (coinPool_ != null) {
			coinPool_.DespawnAll();
		}
		if (fxPool_ != null) {
			fxPool_.DespawnAll();
		}
	}
	#endregion

	#region[ score and coin ]

	//record the score of player
	private void RecordScore() {
		GameStateManager.PlusDistance(GetDisplayDistance());
		distance = 0;
		GameStateManager.leftPlayerState.PlusScore(playerControllerLeft.Score);
		GameStateManager.leftPlayerState.PlusCoin(playerControllerLeft.Coin);
		playerControllerLeft.scoreStr = null;
		playerControllerLeft.coinStr = null;
		if (playerControllerRight != null) {
			GameStateManager.rightPlayerState.PlusScore(playerControllerRight.Score);
			GameStateManager.rightPlayerState.PlusCoin(playerControllerRight.Coin);
			playerControllerRight.scoreStr = null;
			playerControllerRight.coinStr = null;
		}
	}
	#endregion

	#region[ reward ]

	/// <summary>
	/// Ignored while paused or over, so it runs once before the reload. When entering, each
	/// player's lives and respawn counts are saved, with one life taken off while Fangdumianju is
	/// active; for example, 3 lives become 2.
	/// </summary>
	public void ToggleRewardScene(bool isEnter) {
		if (isPause || isGameOver) {
			return;
		}
		PauseGame();
		RecordScore();
		if (isEnter) {
			if (playerControllerLeft != null) {
				GameStateManager.leftPlayerState.life = playerControllerLeft.life;
				if (playerControllerLeft.GetCurPowerUpType() == PowerUpType.Fangdumianju) {
					GameStateManager.leftPlayerState.life = playerControllerLeft.life - 1;
				}
				GameStateManager.leftPlayerState.respawnTimes = playerControllerLeft.respawnTimes;
			}
			if (playerControllerRight != null) {
				GameStateManager.rightPlayerState.life = playerControllerRight.life;
				if (playerControllerRight.GetCurPowerUpType() == PowerUpType.Fangdumianju) {
					GameStateManager.rightPlayerState.life = playerControllerRight.life - 1;
				}
				GameStateManager.rightPlayerState.respawnTimes = playerControllerRight.respawnTimes;
			}
		}

		// Active caping is ended and its touches cleared before the reload.
		if (ScreenObstacleManager.instance.IsInCaping) {
			ScreenObstacleManager.instance.EndCaping ();
			ScreenObstacleManager.instance.ClearTouch ();
		}

		// InitialGame on the reloaded scene reads this flag to choose between the reward run and
		// the normal run.
		GameAttribute.instance.isRewardScene = isEnter;
		LoadAsyncController.instance.StartLoadScene("Game");
	}


	/// <summary>
	/// Unlike ToggleRewardScene, it always saves lives and respawns, then flips between city and
	/// hutong before reloading.
	/// </summary>
	public void ToggleScene() {
		if (isPause || isGameOver) {
			return;
		}
		PauseGame();
		RecordScore();

			if (playerControllerLeft != null) {
				GameStateManager.leftPlayerState.life = playerControllerLeft.life;
				if (playerControllerLeft.GetCurPowerUpType() == PowerUpType.Fangdumianju) {
					GameStateManager.leftPlayerState.life = playerControllerLeft.life - 1;
				}
				GameStateManager.leftPlayerState.respawnTimes = playerControllerLeft.respawnTimes;
			}
			if (playerControllerRight != null) {
				GameStateManager.rightPlayerState.life = playerControllerRight.life;
				if (playerControllerRight.GetCurPowerUpType() == PowerUpType.Fangdumianju) {
					GameStateManager.rightPlayerState.life = playerControllerRight.life - 1;
				}
				GameStateManager.rightPlayerState.respawnTimes = playerControllerRight.respawnTimes;
			}
		if (GameAttribute.instance.CurrentScene == SceneType.tCity) {
			GameAttribute.instance.CurrentScene = SceneType.tHutong;
		} else if (GameAttribute.instance.CurrentScene == SceneType.tHutong) {
			GameAttribute.instance.CurrentScene = SceneType.tCity;
		}
		LoadAsyncController.instance.StartLoadScene("Game");
	}
	/// <summary>
	/// Fills the gauge and restarts the 20 second reward clock from now.
	/// </summary>
	public void AddRewardTime ()
	{
		guiController.FullRewardValue ();
		rewardStartTime = Time.time;
	}
	#endregion    // reward

}
