// Stand-in for the Unity 4 engine: web requests and URL escaping.
namespace UnityEngine
{
	public class WWW
	{
		public static string UnEscapeURL(string s)
		{
			return System.Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
