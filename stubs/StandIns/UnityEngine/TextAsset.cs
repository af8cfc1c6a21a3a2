// Stand-in for the Unity 4 engine: a text file loaded as an asset.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			this.bytes = bytes;
		}

		public byte[] bytes { get; private set; }

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}
	}
}
