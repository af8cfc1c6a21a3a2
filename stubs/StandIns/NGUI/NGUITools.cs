// Stand-in for NGUI 3: helpers on object trees.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	/// <summary>The topmost object above go.</summary>
	public static GameObject GetRoot(GameObject go)
	{
		return go.transform.root.gameObject;
	}
}
