// Stand-in for the Unity 4 engine: the application, its platform, data folder, levels and network.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return PlayerLoop.platform; }
		}

		public static string persistentDataPath
		{
			get
			{
				// A folder under the system temp path; Unity gives the app's own platform folder.
				Directory.CreateDirectory(PlayerLoop.dataPath);
				return PlayerLoop.dataPath;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return PlayerLoop.reachability; }
		}

		public static void LoadLevel(int index)
		{
			PlayerLoop.LoadLevel(index);
		}

		public static void LoadLevel(string name)
		{
			PlayerLoop.LoadLevel(name);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerLoop.quitRequested = true;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes here; Unity reports the real screen's.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope
		{
			get { return PlayerLoop.gyroAttitude.HasValue; }
		}

		/// <summary>A stable id of this device, kept in the data folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				// A random id kept in a file; Unity derives it from the device.
				string path = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(path))
				{
					File.WriteAllText(path, System.Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path).Trim();
			}
		}
	}
}
