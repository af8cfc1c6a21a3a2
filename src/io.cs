using UnityEngine;

/// <summary>
/// The managers the scripts and Lua reach by name (uLua framework glue): the resource manager, made
/// on its own object when first asked for in a scene.
/// </summary>
public static class io
{
	static ResourceManager manager;

	public static ResourceManager resourceManager
	{
		get
		{
			if (manager == null)
			{
				manager = new GameObject("ResourceManager").AddComponent<ResourceManager>();
			}
			return manager;
		}
	}
}
