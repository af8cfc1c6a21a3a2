using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial's slide gesture: PerformSlide moves the hand from `from` to `to` (positions in its
/// parent, in UI pixels) over one second of game time.
/// </summary>
public class SlideGestureController : MonoBehaviour
{
	const float SlideTime = 1f;

	public Vector2 from;
	public Vector2 to;

	public void PerformSlide()
	{
		StopAllCoroutines();
		StartCoroutine(Slide());
	}

	IEnumerator Slide()
	{
		Vector3 start = new Vector3(from.x, from.y, 0);
		Vector3 end = new Vector3(to.x, to.y, 0);
		for (float t = 0; t < SlideTime; t += Time.deltaTime)
		{
			transform.localPosition = Vector3.Lerp(start, end, t / SlideTime);
			yield return null;
		}
		transform.localPosition = end;
	}
}
