// The start: builds the game's scenes, as the Unity player loads them, from the project's prefabs
// and scripts.
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Build places the prefabs of each known scene and adds the managers it needs; an unknown name
	/// only logs an error. In Game the main camera is placed before the game manager so that its
	/// camera follow can be linked.
	/// </summary>
	public static class Scenes
	{
		public static void Build(string name)
		{
			Debug.Log("[host] scene " + name);
			switch (name)
			{
				case "Update":
					Place("Prefabs/UI/Update");
					break;
				case "Home":
					Place("Prefabs/UI/Home");
					new GameObject("LoginManager").AddComponent<LoginManager>();
					new GameObject("PlatformManager").AddComponent<PlatformManager>();
					break;
				case "LoadScene":
					Place("Prefabs/Game/LoadScene");
					break;
				case "Game":
					Place("Prefabs/UI/UIRoot");
					GameObject camera = Place("Prefabs/Game/MainCamera");
					Place("Prefabs/Game/Pools");
					Place("Prefabs/Game/GameManager").GetComponent<GameManager>().cameraFollow = camera.GetComponent<CameraFollow>();
					break;
				case "Tests":
					Place("Prefabs/Tests/Tests");
					break;
				default:
					Debug.LogError("[host] no scene " + name);
					break;
			}
		}

		static GameObject Place(string prefab)
		{
			GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefab));
			// Drops the clone suffix so that names, and the step paths built from them, match the
			// prefab's.
			go.name = go.name.Replace("(Clone)", "");
			return go;
		}
	}
}
