// Stand-in for NGUI 3: a toggle (a check box, or a tab when it is in a group) and a text input. A
// change of value runs their onChange delegates; a toggle sets UIToggle.current while they run, and
// one turned on in a group first turns the others of its group off. A click (from the host) turns a
// tab on, or flips a check box.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool state;

	public bool value
	{
		get { return state; }
		set
		{
			if (value == state)
			{
				return;
			}
			if (value && group != 0)
			{
				foreach (UIToggle other in PlayerLoop.Objects.Select(o => o.GetComponent<UIToggle>()).Where(t => t != null && t != this && t.group == group).ToArray())
				{
					other.value = false;
				}
			}
			state = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	void OnClick()
	{
		value = group == 0 ? !value : true;
	}
}

public class UIInput : MonoBehaviour
{
	/// <summary>The label that shows the text typed.</summary>
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string text = "";

	public string value
	{
		get { return text; }
		set
		{
			if (value == text)
			{
				return;
			}
			text = value;
			if (label != null)
			{
				label.text = value;
			}
			EventDelegate.Execute(onChange);
		}
	}
}
