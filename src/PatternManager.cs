/*
 * Supplies lane pattern sources for a run. Init fills five per-level lists, either from Resources
 * folders chosen by scene and player mode or from a local asset bundle. It then empties the
 * working pool and calls an optional Lua callback. GetNextLanePatterSource may first return a
 * tutorial pattern. After that it draws randomly, without replacement, from a pool copied from the
 * list for GameManager's current level, and refills the pool once it is empty. RaiseDifficulty and
 * ClearLinePool both empty the pool, so the next draw rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

public class PatternManager : MonoBehaviour
{
	public static PatternManager instance;
	public PatternSource tutorialSingle;
	public PatternSource tutorialMultiple;
	/// <summary>
	/// Per-level master lists filled by Init. Pools are copies of these, so drawing never shrinks
	/// them.
	/// </summary>
	private List<PatternSource> stupidList;
	private List<PatternSource> veasyList;
	private List<PatternSource> easyList;
	private List<PatternSource> normalList;
	private List<PatternSource> hardList;
	/// <summary>
	/// Working pool that draws come from. Null or empty means the next draw rebuilds it from the
	/// current level's list.
	/// </summary>
	public List<PatternSource> currentLinePool;

	private PatternDifficulty difficulty;
	/// <summary>
	/// Index picked by the previous draw. The next draw is compared with it so the same index is
	/// not picked twice in a row. Starts at 0.
	/// </summary>
	private int preRandomIdx;

	private AssetBundle levelBundle;
	public bool hasTutorial=true;

	enum PatternDifficulty { Easy, Medium, Hard }

	private bool isFirstTime = true;

	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
	}
	
	public void RaiseDifficulty()
	{
		if(difficulty == PatternDifficulty.Hard)
		{
			return;
		}
		difficulty ++;
		currentLinePool = null;
	}

	public void ClearLinePool()
	{
		currentLinePool = null;
	}

	public PatternSource GetNextLanePatterSource()
	{
		// The flag is cleared even when no tutorial is returned. A player who has already done the
		// tutorial never gets it on any later call.
		if(isFirstTime)
		{
			isFirstTime = false;
			if(GameAttribute.instance.isSinglePlay)
			{
				if(!GameAttribute.instance.HasSingleTutorial)
				{
					return tutorialSingle;
				}
			}
			else
			{
				if(!GameAttribute.instance.HasTwoPlayersTutorial)
				{
					return tutorialMultiple;
				}
			}
		}

		if(currentLinePool == null || currentLinePool.Count == 0)
		{
			// Levels without their own case fall back to the easy list. The list is copied because
			// each draw removes its pick from the pool.
			switch (GameManager.instance.GetCurGameLevel ()) 
			{
			case(GameLevel.Stupid):
				currentLinePool = new List<PatternSource> (stupidList);
				break;
			case(GameLevel.Veasy):
				currentLinePool = new List<PatternSource> (veasyList);
				break;
			case(GameLevel.Easy):
				currentLinePool = new List<PatternSource> (easyList);
				break;
			case(GameLevel.Normal):
				currentLinePool = new List<PatternSource> (normalList);
				break;
			case(GameLevel.Hard):
				currentLinePool = new List<PatternSource> (hardList);
				break;
			default:
				currentLinePool = new List<PatternSource>(easyList);
				break;
			}
		}
		if(currentLinePool !=null && currentLinePool.Count > 0)
		{
			System.Random r = new System.Random();
			int newIdx = r.Next(0, currentLinePool.Count);
			// With more than one entry, this redraws until the index differs from the previous
			// one. For example, with count 3 and previous index 1, a first draw of 1 is retried
			// until 0 or 2 comes up. A one-entry pool skips the loop.
			while(preRandomIdx == newIdx && currentLinePool.Count > 1)
			{
				int idx = r.Next(0, currentLinePool.Count);
				if(preRandomIdx != idx)
				{
					preRandomIdx = idx;
					newIdx = preRandomIdx;
					break;
				}
			}
			preRandomIdx = newIdx;
			PatternSource p = currentLinePool [newIdx];
			// Removing the pick means every source in the pool is returned once before the pool is
			// rebuilt.
			currentLinePool.Remove (p);
			return p;
		}
		Debug.Log ("There is no lane pattern source list!");
		// Reached when the chosen level list is empty, for example the stupid list in tHutong
		// single play, which Init never fills.
		return null;
	}

	/// <summary>
	/// Coroutine. Reward and tCity scenes load from Resources, tHutong from the level bundle. Any
	/// other scene leaves the lists as they were.
	/// </summary>
	public IEnumerator Init(object lua)
	{
		string rootPath = "PatternSource/";
		if (GameAttribute.instance.isRewardScene)
		{
			rootPath += "Reward/";
		}
		else
		{
			rootPath += "City/";
			if(GameAttribute.instance.isSinglePlay)
			{
				rootPath += "Single/";
			}
			else
			{
				rootPath += "Multi/";
			}
		}

		if(GameAttribute.instance.isRewardScene||GameAttribute.instance.CurrentScene == SceneType.tCity)
		{
			PatternSource[] stupidArr = Resources.LoadAll<PatternSource>(rootPath+ "Stupid");
			stupidList = new List<PatternSource> (stupidArr);

			PatternSource[] veasyArr = Resources.LoadAll<PatternSource>(rootPath+ "Veasy");
			veasyList = new List<PatternSource> (veasyArr);

			PatternSource[] easyArr = Resources.LoadAll<PatternSource>(rootPath + "Easy");
			easyList = new List<PatternSource> (easyArr);

			PatternSource[] mediumArr = Resources.LoadAll<PatternSource>(rootPath + "Normal");
			normalList = new List<PatternSource>(mediumArr);

			PatternSource[] hardArr = Resources.LoadAll<PatternSource>(rootPath + "Hard");
			hardList = new List<PatternSource>(hardArr);
		}
		else if(GameAttribute.instance.CurrentScene == SceneType.tHutong)
		{
			string url = Util.LocalAssetBundleURL("LevelData.assetbundle");
			Debug.Log("LoadPatternsource "+url);

			WWW asset = new WWW(url);
			// The coroutine pauses only here, until the bundle download finishes.
			yield return asset;

			levelBundle = asset.assetBundle;
			stupidList = new List<PatternSource>();
			veasyList = new List<PatternSource>();
			easyList = new List<PatternSource> ();
			normalList = new List<PatternSource>();
			hardList = new List<PatternSource>();

			Object[] objs = levelBundle.LoadAll();
			Debug.Log(objs.Length);

			// Each object is sorted by a substring of its name. The first matching test wins, and
			// names that match no test are ignored.
			foreach(Object obj in objs)
			{
				GameObject go = obj as GameObject;
				if(go == null)
				{
					continue;
				}
				PatternSource source = go.GetComponent<PatternSource>();
				if(GameAttribute.instance.isSinglePlay)
				{
					if(go.name.Contains("s_htveasy"))
					{
						veasyList.Add(source);
					}
					else if(go.name.Contains("s_hteasy"))
					{
						Debug.Log("easy name " + go.name);
						easyList.Add(source);
					}
					else if(go.name.Contains("s_htnormal"))
					{
						normalList.Add(source);
					}
					else if(go.name.Contains("s_hthard"))
					{
						hardList.Add(source);
					}
				}
				else
				{
					if(go.name.Contains("m_htvveasy"))
					{
						stupidList.Add(source);
					}
					else if(go.name.Contains("m_htveasy"))
					{
						veasyList.Add(source);
					}
					else if(go.name.Contains("m_hteasy"))
					{
						easyList.Add(source);
					}
					else if(go.name.Contains("m_htnormal"))
					{
						normalList.Add(source);
					}
					else if(go.name.Contains("m_hthard"))
					{
						hardList.Add(source);
					}
				}
			}
			// Unload(false) frees the bundle but keeps the pattern objects that the lists already
			// reference.
			asset.assetBundle.Unload(false);
			asset.Dispose();
		}
			
		ClearLinePool ();
		if (lua != null)
		{
			LuaFunction func = (LuaFunction)lua;
			
			func.Call();
		}
	}

	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

}
