// Stand-in for the Unity 4 engine: renderers, materials, textures, animators and audio sources keep
// their state; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Colour and rectangle values plus engine classes whose methods only set fields or do nothing,
	/// so later reads give back what scripts last set.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	/// <summary>A blank image of its size; ReadPixels copies nothing, as no frame is drawn.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }
		public int height { get; private set; }

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	[System.Serializable]
	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();

		/// <summary>This renderer's own material: the shared one is copied on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = new Material { name = sharedMaterial.name, color = sharedMaterial.color, mainTexture = sharedMaterial.mainTexture };
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}

		bool ownMaterial;
	}

	public class ParticleEmitter : Component
	{
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		public string state = "Base Layer.Empty";
		public readonly List<string> triggers = new List<string>();

		public void Play(string stateName)
		{
			state = stateName;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}
	}

	public class AudioSource : Behaviour
	{
		public string clip;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop is called, unlike Unity, where it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute
	{
	}
}
