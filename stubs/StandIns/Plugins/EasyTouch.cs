// Stand-in for the EasyTouch 3 plug-in: the host's taps raise On_TouchUp with the object under the
// finger.
using System;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchUpHandler(Gesture gesture);

	public static event TouchUpHandler On_TouchUp;

	/// <summary>A tap that ends on the given object (null for none); called by the host.</summary>
	public static void Tap(GameObject picked)
	{
		TouchUpHandler handler = On_TouchUp;
		if (handler == null)
		{
			return;
		}
		try
		{
			handler(new Gesture { pickObject = picked });
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}
}

public class Gesture
{
	public GameObject pickObject;
}
