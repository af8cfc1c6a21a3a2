// Stand-in for NGUI 3: a button; a click (from the host) runs its onClick delegates while the button
// is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f);

	void OnClick()
	{
		if (!isEnabled)
		{
			return;
		}
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}
