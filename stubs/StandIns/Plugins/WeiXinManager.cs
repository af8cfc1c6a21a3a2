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
	public void SendImage(Texture2D image, RespResultHandler callback)
	{
		Debug.Log("WeChat share to " + scene + ": image " + Size(image));
		if (callback != null)
		{
			PlayerLoop.Post(() => callback(0));
		}
	}

	/// <summary>The raw RGB24 size of the image.</summary>
	static string Size(Texture2D image)
	{
		return image == null ? "none" : image.width + "x" + image.height + ", " + image.width * image.height * 3 + " bytes";
	}
}
