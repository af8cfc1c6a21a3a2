// Stand-in for NGUI 3: a grid and a table lay their active children out, a scroll view scrolls back
// to its start. Nothing is drawn.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement;
	public float cellWidth = 200;
	public float cellHeight = 200;

	/// <summary>One cell a child, from the grid's origin rightwards or downwards.</summary>
	public void Reposition()
	{
		int i = 0;
		for (int n = 0; n < transform.childCount; n++)
		{
			Transform child = transform.GetChild(n);
			if (child.gameObject.activeSelf)
			{
				Vector3 position = child.localPosition;
				child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0, position.z) : new Vector3(0, -cellHeight * i, position.z);
				i++;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>One row a child, each below the one before by that one's widget height.</summary>
	public void Reposition()
	{
		float y = 0;
		for (int n = 0; n < transform.childCount; n++)
		{
			Transform child = transform.GetChild(n);
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(0, y, child.localPosition.z);
				UIWidget widget = child.GetComponent<UIWidget>();
				y -= widget != null ? widget.height : 0;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
		GetComponent<UIPanel>().clipOffset = Vector2.zero;
	}
}
