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
}
