/*
 * Damages a Player-tagged collider by hurt on entry, except when that player is ageless or
 * rolling.
 */
using UnityEngine;

public class RollHurtTrigger : MonoBehaviour 
{
	public int hurt = 1;
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.tag.CompareTo("Player") == 0) 
		{
			PlayerController player = other.GetComponent<PlayerController>();
			if(player != null)
			{
				if(!player.ageless)
				{
					if(!player.IsRolling())
					{
						player.GetHurt(hurt);
					}
				}
			}
		}	
	}
}
