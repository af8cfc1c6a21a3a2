/*
 * Creates prefab instances by name. CreatePrefab passes the name to
 * io.resourceManager.RequestResource, and OnRequestResource later loads a GameObject of that name
 * from the returned bundle. The object is instantiated under the main camera's transform at zero
 * local position and unit scale, and given a BaseLua initialised with the bundle. Nothing is
 * created if a child of that name already exists or the bundle lacks the object.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour {


    private Transform parent;
    /// <summary>
    /// Looks up Camera.main's transform on first use and reuses it afterwards.
    /// </summary>
    private Transform Parent
    {
        get
        {
            if (parent == null)
            {
                parent = Camera.main.transform;
            }
            return parent;
        }
    }

    public void CreatePrefab(string name)
    {
        io.resourceManager.RequestResource(name, false);
    }

    public void OnRequestResource(string type, AssetBundle bundle, string text = null)
    {
        StartCreatePrefab(type, bundle, text);
    }


    private void StartCreatePrefab(string name, AssetBundle bundle, string text = null)
    {
        GameObject prefab = bundle.Load(name) as GameObject;
        if (Parent.FindChild(name) != null || prefab == null)
            return;
        GameObject tempGO = Instantiate(prefab) as GameObject;
        tempGO.name = name;
        tempGO.transform.parent = Parent;
        tempGO.transform.localScale = Vector3.one;
        tempGO.transform.localPosition = Vector3.zero;
        tempGO.AddComponent<BaseLua>().OnInit(bundle, null);

        if (tempGO == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("OnCreatePrefab :>" + name + " error!~");
            }
            return;
        }

        if (Debug.isDebugBuild)
            Debug.Log("OnCreatePrefab------>>>>" + name);
    }
}
