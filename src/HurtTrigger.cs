/*
 * Damages a Player-tagged collider entering the trigger by hurt, unless that player's ageless flag
 * is set.
 */
using UnityEngine;

public class HurtTrigger : MonoBehaviour 
{
	public int hurt = 1;
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.CompareTag("Player")) 
		{
			PlayerController player = other.GetComponent<PlayerController>();
			if(player != null)
			{
				if(!player.ageless)
				{
					player.GetHurt(hurt);	
				}
			}
		}	
	}
}
