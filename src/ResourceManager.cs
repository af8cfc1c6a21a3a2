using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads an asset bundle by name from the downloaded ones (uLua framework glue, reached as
/// io.resourceManager) and answers the prefab manager with it, or for a scene the scene's
/// SceneManager, which first takes the scene's Lua script from the bundle. A loaded bundle is kept
/// and given again, as Unity loads a bundle only once.
/// </summary>
public class ResourceManager : MonoBehaviour
{
	readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	public void RequestResource(string name, bool isScene)
	{
		StartCoroutine(Request(name, isScene));
	}

	IEnumerator Request(string name, bool isScene)
	{
		if (!bundles.ContainsKey(name))
		{
			WWW www = new WWW(Util.LocalAssetBundleURL(name + ".assetbundle"));
			yield return www;
			if (www.assetBundle == null)
			{
				Debug.LogError("RequestResource " + name + ": " + www.error);
				yield break;
			}
			bundles[name] = www.assetBundle;
		}
		if (isScene)
		{
			SceneManager scene = (SceneManager)FindObjectOfType(typeof(SceneManager));
			scene.OnInit(bundles[name]);
			scene.OnRequestResource(name, bundles[name]);
		}
		else
		{
			((PrefabManager)FindObjectOfType(typeof(PrefabManager))).OnRequestResource(name, bundles[name]);
		}
	}
}
