// Stand-in for the Unity 4 engine: the immediate-mode GUI. The player loop sends OnGUI once a frame,
// after LateUpdate; the boxes drawn are kept for the host to print with the screen.
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text)
		{
			PlayerLoop.guiBoxes.Add(string.Format(CultureInfo.InvariantCulture, "box ({0}, {1}, {2}, {3}) \"{4}\"", position.x, position.y, position.width, position.height, text));
		}
	}
}
