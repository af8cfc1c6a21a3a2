using UnityEngine;

public class TestFunction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () { 
		// Runs each search 100000 times per frame so their costs can be compared when profiling.
		string name = "P_Lvmaozi";
		for (int i = 0; i < 100000; ++i) {
			name.StartsWith("P_");				
		}

		for (int i = 0; i < 100000; ++i) {
			name.Contains("P_");				
		}

		for (int i = 0; i < 100000; ++i) {
			name.IndexOf("P_");	
		}
	}

	void Test() {
	}
}
