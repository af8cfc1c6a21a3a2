// Stand-in for the Unity 4 engine: a text file loaded as an asset.
namespace UnityEngine
{
	public class TextAsset : Object
	{
	}
}
