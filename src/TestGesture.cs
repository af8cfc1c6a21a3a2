/*
 * Test harness that, on Start, adds a slide-gesture prefab under root and plays one slide between
 * two random points; the other prefab fields and from/to are not used here.
 */
using UnityEngine;

public class TestGesture : MonoBehaviour {
	public GameObject root;
	public GameObject leftGesturePrefab;
	public GameObject rightGesturePrefab;
	public GameObject upGesturePrefab;
	public GameObject downGesturePrefab;
	public GameObject slideGesturePrefab;
	
	public Vector2 from = new Vector2(0, 0);
	public Vector2 to = new Vector2(0, 0);

	// Use this for initialization
	void Start () {
		PerformSlide();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void PerformSlide() {
		GameObject go = NGUITools.AddChild(root, slideGesturePrefab);
		SlideGestureController controller = go.GetComponent<SlideGestureController>();
		// Random.value is in [0, 1], so x lies in [-500, 500] and y in [-300, 300].
		controller.from = new Vector2(Random.value * 1000 - 500, Random.value * 600 - 300);
		controller.to = new Vector2(Random.value * 1000 - 500, Random.value * 600 - 300);
		controller.PerformSlide();
	}
}
