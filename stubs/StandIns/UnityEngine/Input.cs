// Stand-in for the Unity 4 engine: the keys the host presses, down for one frame, and the device's
// gyroscope: there is none unless the host gives the device an attitude.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static readonly Gyroscope gyro = new Gyroscope();

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}
	}

	/// <summary>The attitude the host gives the device (PlayerLoop.gyroAttitude), read while enabled.</summary>
	public class Gyroscope
	{
		public bool enabled;

		public Quaternion attitude
		{
			get { return enabled && PlayerLoop.gyroAttitude.HasValue ? PlayerLoop.gyroAttitude.Value : Quaternion.identity; }
		}

		/// <summary>1 g down the reference frame's z, seen from the device.</summary>
		public Vector3 gravity
		{
			get { return Quaternion.Inverse(attitude) * new Vector3(0, 0, -1); }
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
