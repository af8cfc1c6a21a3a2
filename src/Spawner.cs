/*
 * Responds to trigger entries by colliders tagged PlayerLeft by checking for a RunnerSystem
 * instance.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
	
	void OnTriggerEnter ( Collider other )
    {
        if (other.tag == "PlayerLeft")
        {
			if (RunnerSystem.instance != null)
            {
            }
        }
	}
}
