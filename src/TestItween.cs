using UnityEngine;

public class TestItween : MonoBehaviour
{
    public GameObject go;
	// Use this for initialization
	void Start () 
    {
        // RotateBy counts full turns, so 0.3 is 108 degrees per cycle, restarting from the start
        // pose each loop.
        iTween.RotateBy(go, iTween.Hash(
            "y", 0.3f,
            "looptype", iTween.LoopType.loop));
	}
	
	// Update is called once per frame
	void Update () 
    {
        // 0.01 makes scaled time run a hundred times slower.
        if (Input.GetKeyDown(KeyCode.S))
            Time.timeScale = 0.01f;
        if (Input.GetKeyDown(KeyCode.R))
            Time.timeScale = 1f;
	}

    void iTweenFinished()
    {
        Debug.Log("iTweenFinished");
    }
}
