// Stand-in for the WeChat share plug-in: logs what would be sent and answers success on the next
// frame, as the native plug-in's callback would.
using UnityEngine;

public class WeiXinManager
{
	public enum WXScene
	{
		WXSceneSession,
		WXSceneTimeline
	}

	/// <summary>The share's result: 0 is success.</summary>
	public delegate void RespResultHandler(int errCode);

	static WeiXinManager instance;
	WXScene scene = WXScene.WXSceneSession;

	public static WeiXinManager Instance
	{
		get { return instance ?? (instance = new WeiXinManager()); }
	}

	public void ChangeScene(WXScene scene)
	{
		this.scene = scene;
	}

	/// <summary>Takes the texture to share; typed Object until the engine has Texture2D.</summary>
	public void SendImage(Object image, RespResultHandler callback)
	{
		Debug.Log("WeChat share to " + scene + ": image " + Size(image));
		if (callback != null)
		{
			PlayerLoop.Post(() => callback(0));
		}
	}

	/// <summary>The raw RGB24 size of a texture with a width and height, else its name.</summary>
	static string Size(Object image)
	{
		if (image == null)
		{
			return "none";
		}
		System.Reflection.PropertyInfo width = image.GetType().GetProperty("width");
		System.Reflection.PropertyInfo height = image.GetType().GetProperty("height");
		if (width == null || height == null)
		{
			return image.name;
		}
		int w = (int)width.GetValue(image, null);
		int h = (int)height.GetValue(image, null);
		return w + "x" + h + ", " + w * h * 3 + " bytes";
	}
}
