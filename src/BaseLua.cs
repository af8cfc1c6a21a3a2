using UnityEngine;
using LuaInterface;

/// <summary>
/// An object's Lua script (uLua framework glue): OnInit gives the object its script, the text asset
/// NAME.lua of the bundle for the object NAME (or the text given), and runs it in a Lua state of its own in
/// which the global gameObject is the object; CallMethod calls a function of that script by name.
/// </summary>
public class BaseLua : MonoBehaviour
{
	LuaState lua;

	public void OnInit(AssetBundle bundle, string text = null)
	{
		if (text == null)
		{
			TextAsset script = bundle.Load(name + ".lua", typeof(TextAsset)) as TextAsset;
			if (script == null)
			{
				Debug.LogError("No Lua script " + name);
				return;
			}
			text = script.text;
		}
		lua = new LuaState();
		lua["gameObject"] = gameObject;
		lua.DoString(text);
	}

	protected object[] CallMethod(string func, params object[] args)
	{
		LuaFunction function = lua == null ? null : lua.GetFunction(func);
		return function == null ? null : function.Call(args);
	}
}
