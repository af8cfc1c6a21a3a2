using UnityEngine;

public class TestContextMenu : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Runs from the component's context menu in the inspector.
    /// </summary>
    [ContextMenu("Do Something")]
    void DoSomething() {
        Debug.Log ("Perform operation");
    }

}
