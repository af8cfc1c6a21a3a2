using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// The Game scene (or another) built in this process as the host builds it, on a device whose
	/// update scene has downloaded the bundles (zipped here from Assets/AssetBundles), with the mode
	/// chosen as the home screen's menu would.
	/// </summary>
	public class GameScene : IDisposable
	{
		readonly string data = Path.Combine(Path.GetTempPath(), "game-scene-" + Guid.NewGuid().ToString("N"));
		readonly TextWriter console = Console.Out;
		/// <summary>What the game logged.</summary>
		public readonly StringWriter log = new StringWriter();

		public GameScene(bool single = true, bool tutorialDone = true) : this(null)
		{
			GameAttribute.instance = new GameAttribute();
			GameAttribute.instance.currentMode = single ? GameAttribute.Mode.Single : GameAttribute.Mode.TwoPlayers;
			GameAttribute.instance.HasSingleTutorial = tutorialDone;
			GameAttribute.instance.HasTwoPlayersTutorial = tutorialDone;
			GameStateManager.Reset();
			PlayerLoop.LoadLevelNow("Game");
			RunUntil(() => Left != null);
		}

		/// <summary>The named scene (none when null) on such a device.</summary>
		public GameScene(string scene)
		{
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
			Console.SetOut(log);
			PlayerLoop.Reset();
			PlayerLoop.dataPath = data;
			PlayerLoop.sceneBuilder = Host.Scenes.Build;
			Directory.CreateDirectory(Path.Combine(data, "game"));
			foreach (string bundle in Directory.GetDirectories(Path.Combine(GameRun.Root, "Assets/AssetBundles")))
			{
				new FastZip().CreateZip(Path.Combine(data, "game", Path.GetFileName(bundle) + ".assetbundle"), bundle, true, null);
			}
			if (scene != null)
			{
				PlayerLoop.LoadLevelNow(scene);
			}
		}

		public GameManager Game
		{
			get { return GameManager.instance; }
		}

		public PlayerController Left
		{
			get { return Game == null ? null : Game.GetLeftPlayer(); }
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				PlayerLoop.Frame();
			}
		}

		/// <summary>Runs frames (at most a minute of game time) until the condition holds.</summary>
		public void RunUntil(Func<bool> condition)
		{
			for (int i = 0; i < 1800 && !condition(); i++)
			{
				PlayerLoop.Frame();
				Thread.Sleep(1);
			}
			if (!condition())
			{
				throw new TimeoutException();
			}
		}

		public GameObject Find(string name)
		{
			return PlayerLoop.Objects.LastOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void Click(string objectName, string button)
		{
			Find(objectName).transform.Find(button).gameObject.SendMessage("OnClick");
		}

		/// <summary>Starts the run from the start panel.</summary>
		public GameScene Start()
		{
			Click("StartUI(Clone)", "Start");
			Frames(1);
			return this;
		}

		/// <summary>Stops the pattern spawner and clears the lane, for objects a test places itself.</summary>
		public GameScene ClearLane()
		{
			RunnerSystem.instance.Clear();
			Frames(2);
			return this;
		}

		/// <summary>Spawns a lane object from its pool, dz ahead of the left runner in lane x.</summary>
		public Transform Place(string pool, string prefab, float x, float dz)
		{
			Transform t = PathologicalGames.PoolManager.Pools[pool].Spawn(prefab);
			t.position = new Vector3(x, prefab.StartsWith("P_") ? 0.5f : 0, Left.transform.position.z + dz);
			return t;
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Console.SetOut(console);
			Directory.Delete(data, true);
		}
	}
}
