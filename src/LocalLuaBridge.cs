/*
 * Each bridge component builds a Lua state from the main script in a shared asset bundle. The
 * first instance to start downloads that bundle through loadAssetBundle and caches it in the
 * static common field. Instances that start during the download poll until the loader clears, then
 * run Start again. LuaCallMain runs the script in a new LuaState and calls its Main function.
 * RequireLua, InstantiateObj and AddClick then let Lua load more scripts, spawn prefabs and handle
 * clicks.
 */
using UnityEngine;
using LuaInterface;
using System.Collections;


public static class Global
{
    public static System.Collections.Hashtable LuaObjects = new System.Collections.Hashtable();
}

public class LocalLuaBridge : MonoBehaviour
{
    public LuaState lua;
    private string LocalMainName = "LuaMain.lua";

    public delegate void HandleFinishDownload(WWW www);

    /// <summary>
    /// Set only after a successful load and never unloaded here, so later instances reuse it
    /// without downloading.
    /// </summary>
    public static AssetBundle common = null;

    /// <summary>
    /// The instance loading the shared bundle; others that start meanwhile wait for it.
    /// </summary>
    private static LocalLuaBridge commonLoader = null;

    void Start()
    {
        if (common != null)
        {
            LuaCallMain(common);
        }
        else if (commonLoader != null)
        {
            StartCoroutine(StartWhenLoaded());
        }
        else
        {
            Debug.Log("LocalLuaBridge start");
            commonLoader = this;
            StartCoroutine(loadAssetBundle("common.assetbundle", delegate(WWW www)
            {
                // Cleared before the result is checked, so waiting instances resume even after a
                // failed load and start their own attempt.
                commonLoader = null;
                if (www.assetBundle != null)
                {
                    if (www.assetBundle.Contains(LocalMainName))
                    {
                        Debug.Log("start LuaMain.lua");
                    }
                    common = www.assetBundle;
                    LuaCallMain(www.assetBundle);
                }
            }));
        }
    }

    /// <summary>
    /// Starts again once the loader is done or gone, so a failed load is tried again.
    /// </summary>
    private IEnumerator StartWhenLoaded()
    {
        while (commonLoader != null)
        {
            yield return null;
        }
        Start();
    }

    void LuaCallMain(AssetBundle bundle)
    {
        var text = bundle.Load(LocalMainName, typeof(TextAsset)) as TextAsset;

        // Each call makes a fresh state; RequireLua runs scripts into this field, so it must come
        // after Main has been set up.
        lua = new LuaState ();
        lua.DoString (text.text);

        LuaFunction func = lua.GetFunction("Main");

        if (func != null)
        {           
            // For example, an instance named "Enemy(Clone)" passes "Enemy".
            func.Call(this.gameObject.name.Replace("(Clone)",string.Empty));
        }        
    }

    public void RequireLua(string bundleName, string name)
    {
        // Only downloads bundleName while the shared bundle is absent; once common exists,
        // bundleName is ignored and the script is read from common.
        if (common == null)
        {
            Debug.Log("RequireLua lua :" + name);
            StartCoroutine(loadAssetBundle(bundleName, delegate(WWW www)
            {
                if (www.assetBundle != null)
                {
                    Debug.Log("RequireLua");
                    LuaDoString(www.assetBundle, name);
                    // Unload(false) frees the bundle while keeping what was already loaded from
                    // it.
                    www.assetBundle.Unload(false);
                }
            }));     
        }
        else
        {
            LuaDoString(common, name);
            
        }
    }

    void LuaDoString(AssetBundle bundle, string name)
    {
        var text = bundle.Load(name, typeof(TextAsset)) as TextAsset;
        lua.DoString(text.text);
    }

    public void InstantiateObj(string bundleName, string name)
    {
        StartCoroutine(loadAssetBundle(bundleName, delegate(WWW www)
        {
            if (www.assetBundle != null)
            {
                Debug.Log("Instantiate " + name);
                Instantiate(www.assetBundle.Load(name));
                www.assetBundle.Unload(false);
            }
        }));
    }

    private IEnumerator loadAssetBundle(string bundleName, HandleFinishDownload finishFunc)
    {   
        var url = Util.LocalAssetBundleURL(bundleName);
        Debug.Log("loadAssetBundle " + url);
        WWW asset = new WWW(url);

        yield return asset;

        // The callback runs even when error is set, so each callback checks assetBundle itself.
        if (finishFunc != null)
        {
            if(asset.error != null)
                Debug.Log(asset.error);
            finishFunc(asset);
        }

    }

    public static void AddClick(GameObject go, object lua)
    {       
        // Each call adds another handler, so registering twice on one object calls Lua twice per
        // click; a non-function lua argument fails only at click time.
        UIEventListener.Get(go).onClick += delegate(GameObject obj)
        {
            //将object转换到Lua中的function         
            LuaFunction luaFunc = (LuaFunction)lua;
            //调用lua函数
            luaFunc.Call();
        };
    }
}
