// Stand-in for NGUI 3: widgets. They keep their state (text, sprite, size, value); nothing is drawn,
// the host prints the screen instead.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;

	/// <summary>Sizes the sprite to its image; the stand-in has no images, so the size stays.</summary>
	public void MakePixelPerfect()
	{
	}
}

public class UITexture : UIWidget
{
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIPanel : MonoBehaviour
{
	/// <summary>The clipped area: centre x and y, width and height.</summary>
	public Vector4 baseClipRegion;
	/// <summary>How far the content is scrolled.</summary>
	public Vector2 clipOffset;
	/// <summary>The panel's area in its own space (bottom-left, top-left, top-right, bottom-right):
	/// unclipped, the screen, one unit a pixel round the UI root.</summary>
	public Vector3[] localCorners
	{
		get
		{
			float w = Screen.width / 2f;
			float h = Screen.height / 2f;
			Vector3[] corners = { new Vector3(-w, -h, 0), new Vector3(-w, h, 0), new Vector3(w, h, 0), new Vector3(w, -h, 0) };
			for (int i = 0; i < 4; i++)
			{
				corners[i] = transform.InverseTransformPoint(transform.root.TransformPoint(corners[i]));
			}
			return corners;
		}
	}
}
