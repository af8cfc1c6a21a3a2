using UnityEngine;

/// <summary>
/// On the swap object O_Caihongqiao_SwipScene: the first runner to reach it switches the run to the
/// other street, once.
/// </summary>
public class SceneSwipTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !GameAttribute.instance.bSwipedScene)
		{
			GameAttribute.instance.bSwipedScene = true;
			GameManager.instance.ToggleScene();
		}
	}
}
