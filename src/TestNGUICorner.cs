using UnityEngine;

public class TestNGUICorner : MonoBehaviour {
	// Use this for initialization
	void Start () {
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			// Logs the panel's four local corners. Runs only when a UIPanel is on this object.
			Vector3[] localCorners = panel.localCorners;
			Debug.Log(localCorners[0]);
			Debug.Log(localCorners[1]);
			Debug.Log(localCorners[2]);
			Debug.Log(localCorners[3]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
