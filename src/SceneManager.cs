/*
 * Scene component whose resource callback calls CallMethod("OnSceneLoaded"); Start and LoadLevel
 * are empty.
 */
using UnityEngine;

public class SceneManager : BaseLua {


    protected void Start()
    {

    }

    public void LoadLevel(string levelName)
    {

    }

    public void OnRequestResource(string type, AssetBundle bundle, string text = null)
    {
        CallMethod("OnSceneLoaded");
    }


}
