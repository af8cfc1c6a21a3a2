// Stand-in for the Unity 4 engine: the keys the host presses, down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		C = 99,
		F = 102,
		G = 103,
		H = 104,
		J = 106,
		K = 107,
		M = 109,
		R = 114,
		S = 115,
		V = 118
	}
}
