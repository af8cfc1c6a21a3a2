using UnityEngine;

public class TestAudioSource : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Logs on every physics step. This needs an AudioSource on the same object.
    /// </summary>
    void FixedUpdate() {
        Debug.Log("Audio is playing: " + audio.isPlaying);
    }

}
