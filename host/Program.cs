// The start: does what the Unity player does for the built game. It sets the data folder, the
// platform and the network, builds the scenes, runs frames and plays a timed script:
//   Host.exe [--data DIR] [--platform Android|IPhonePlayer] [--network wifi|mobile|none] [--scene N|NAME]
//            [--mode single|two] [--skins LEFT,RIGHT] [--fast] [--seconds S] STEP...
// (--mode and --skins choose as the home screen's menu would)
// where each STEP is TIME:ACTION (TIME in seconds of the player's unscaled clock), ACTION one of
//   screen                         print each active object with its label text and sprite name
//   key:NAME                       press a key (KeyCode name) for one frame
//   click:PATH                     click the active button whose path ends with PATH
//   tap:PATH                       tap the active object whose path ends with PATH (EasyTouch)
//   send:OBJECT:METHOD[:ARG]       send a message (ARG an int, true/false or text) to an object by name
//   menu:OBJECT:ITEM               run the item of the object's context menu, as the editor does
//   network:wifi|mobile|none       change the network
//   gyro:X,Y,Z                     turn the device to this attitude (Euler angles); it has a gyroscope from then on
//   quit                           end the run
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = new UTF8Encoding(false);
			ServicePointManager.DefaultConnectionLimit = 16;
			object scene = 0;
			bool fast = false;
			float seconds = 60;
			List<KeyValuePair<float, string>> steps = new List<KeyValuePair<float, string>>();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": PlayerLoop.dataPath = System.IO.Path.GetFullPath(args[++i]); break;
					case "--platform": PlayerLoop.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
					case "--network": PlayerLoop.reachability = Network(args[++i]); break;
					case "--scene": int index; scene = int.TryParse(args[++i], out index) ? (object)index : args[i]; break;
					case "--mode": GameAttribute.instance.currentMode = args[++i] == "two" ? GameAttribute.Mode.TwoPlayers : GameAttribute.Mode.Single; break;
					case "--skins":
						string[] skins = args[++i].Split(',');
						GameAttribute.instance.leftId = int.Parse(skins[0]);
						GameAttribute.instance.rightId = int.Parse(skins[skins.Length - 1]);
						break;
					case "--fast": fast = true; break;
					case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
					default:
						int colon = args[i].IndexOf(':');
						steps.Add(new KeyValuePair<float, string>(float.Parse(args[i].Substring(0, colon), CultureInfo.InvariantCulture), args[i].Substring(colon + 1)));
						break;
				}
			}
			steps = steps.OrderBy(s => s.Key).ToList();
			PlayerLoop.sceneBuilder = Scenes.Build;
			PlayerLoop.LoadLevelNow(scene);
			DateTime start = DateTime.Now;
			while (!PlayerLoop.quitRequested && Time.realtimeSinceStartup < seconds)
			{
				while (steps.Count > 0 && steps[0].Key <= Time.realtimeSinceStartup)
				{
					Run(steps[0].Value);
					steps.RemoveAt(0);
				}
				PlayerLoop.Frame();
				if (!fast)
				{
					double ahead = Time.realtimeSinceStartup - (DateTime.Now - start).TotalSeconds;
					if (ahead > 0)
					{
						Thread.Sleep(TimeSpan.FromSeconds(ahead));
					}
				}
				else
				{
					Thread.Sleep(1);
				}
			}
			Console.WriteLine("[host] end at " + Time.realtimeSinceStartup.ToString("F1", CultureInfo.InvariantCulture) + " s");
			return 0;
		}

		static NetworkReachability Network(string name)
		{
			return name == "wifi" ? NetworkReachability.ReachableViaLocalAreaNetwork
				: name == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;
		}

		/// <summary>
		/// Plays one step of the script (also for tests, as a player would).
		/// </summary>
		public static void Run(string step)
		{
			string[] parts = step.Split(new[] { ':' }, 4);
			Console.WriteLine("[host] " + Time.realtimeSinceStartup.ToString("F1", CultureInfo.InvariantCulture) + " s: " + step);
			switch (parts[0])
			{
				case "screen": PrintScreen(); break;
				case "key": PlayerLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1])); break;
				case "network": PlayerLoop.reachability = Network(parts[1]); break;
				case "gyro":
					float[] angles = parts[1].Split(',').Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
					PlayerLoop.gyroAttitude = Quaternion.Euler(angles[0], angles[1], angles[2]);
					break;
				case "quit": PlayerLoop.quitRequested = true; break;
				case "tap":
					GameObject picked = Pick(parts[1], o => true);
					if (picked == null)
					{
						Console.WriteLine("[host] nothing to tap at " + parts[1]);
						return;
					}
					EasyTouch.Tap(picked);
					break;
				case "click":
					GameObject button = Pick(parts[1], o => o.GetComponent<UIButton>() != null || o.GetComponent<UIToggle>() != null);
					if (button == null)
					{
						Console.WriteLine("[host] no button " + parts[1]);
						return;
					}
					button.SendMessage("OnClick");
					break;
				case "type":
					GameObject input = Pick(parts[1], o => o.GetComponent<UIInput>() != null);
					if (input == null)
					{
						Console.WriteLine("[host] no input " + parts[1]);
						return;
					}
					input.GetComponent<UIInput>().value = string.Join(":", parts, 2, parts.Length - 2);
					break;
				case "send":
				case "menu":
					GameObject target = PlayerLoop.Objects.LastOrDefault(o => o.name == parts[1]);
					if (target == null)
					{
						Console.WriteLine("[host] no object " + parts[1]);
					}
					else if (parts[0] == "send")
					{
						target.SendMessage(parts[2], parts.Length < 4 ? null : Argument(parts[3]));
					}
					else if (!PlayerLoop.RunMenuItem(target, parts[2]))
					{
						Console.WriteLine("[host] no menu item " + parts[2]);
					}
					break;
				default: Console.WriteLine("[host] unknown step " + step); break;
			}
		}

		/// <summary>
		/// The last active object of the kind whose path ends with path, or with "PATH#N" the Nth (from 0).
		/// </summary>
		public static GameObject Pick(string path, Func<GameObject, bool> kind)
		{
			int hash = path.LastIndexOf('#');
			string end = hash < 0 ? path : path.Substring(0, hash);
			GameObject[] found = PlayerLoop.Objects.Where(o => o.activeInHierarchy && kind(o) && Path(o).EndsWith(end)).ToArray();
			int index = hash < 0 ? found.Length - 1 : int.Parse(path.Substring(hash + 1));
			return index >= 0 && index < found.Length ? found[index] : null;
		}

		static object Argument(string text)
		{
			int number;
			bool flag;
			return int.TryParse(text, out number) ? (object)number : bool.TryParse(text, out flag) ? (object)flag : text;
		}

		static string Path(GameObject go)
		{
			return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
		}

		static void PrintScreen()
		{
			foreach (GameObject root in PlayerLoop.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy))
			{
				Print(root, 1);
			}
			foreach (string box in PlayerLoop.guiBoxes)
			{
				Console.WriteLine("  " + box);
			}
		}

		static void Print(GameObject go, int depth)
		{
			StringBuilder line = new StringBuilder(new string(' ', depth * 2) + go.name);
			UILabel label = go.GetComponent<UILabel>();
			UISprite sprite = go.GetComponent<UISprite>();
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			UniWebView web = go.GetComponent<UniWebView>();
			if (label != null)
			{
				line.Append(" \"" + label.text + "\"");
			}
			if (sprite != null)
			{
				line.Append(" <" + sprite.spriteName + ">");
			}
			if (bar != null)
			{
				line.Append(" [" + (int)(bar.value * 100) + "%]");
			}
			if (go.GetComponent<UIButton>() != null)
			{
				line.Append(go.GetComponent<UIButton>().isEnabled ? " (button)" : " (button, disabled)");
			}
			if (go.GetComponent<UIToggle>() != null)
			{
				line.Append(go.GetComponent<UIToggle>().value ? " [x]" : " [ ]");
			}
			if (web != null)
			{
				line.Append(" web view " + (web.shown ? "shown" : "hidden") + ": " + web.pageText);
			}
			Console.WriteLine(line);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				if (go.transform.GetChild(i).gameObject.activeInHierarchy)
				{
					Print(go.transform.GetChild(i).gameObject, depth + 1);
				}
			}
		}
	}
}
