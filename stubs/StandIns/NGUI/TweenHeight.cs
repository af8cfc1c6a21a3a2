// Stand-in for NGUI 3: tweens the height of the widget on its object from `from` to `to` over
// `duration` seconds of game time once played forward.
using UnityEngine;

public class TweenHeight : MonoBehaviour
{
	public int from = 100;
	public int to = 100;
	public float duration = 1;
	float factor;

	public int value
	{
		get { return GetComponent<UIWidget>().height; }
		set { GetComponent<UIWidget>().height = value; }
	}

	/// <summary>Runs the tween on from where it is towards `to`.</summary>
	public void PlayForward()
	{
		enabled = true;
	}

	void Update()
	{
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1;
		value = (int)System.Math.Round(from * (1 - factor) + to * factor);
		if (factor >= 1)
		{
			enabled = false;
		}
	}
}
