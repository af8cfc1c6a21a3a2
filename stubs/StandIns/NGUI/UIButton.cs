// Stand-in for NGUI 3: a button; a click (from the host) runs its onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}
