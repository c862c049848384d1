/*
 * Turns off collision between this collider and the collider of one other object at a time.
 */
using UnityEngine;

public class IgnoringScript : MonoBehaviour 
{
	[HideInInspector]
	public Transform trnsfrmGravityTriggerIgnore;
	
	public void IgnoreNewObject(Transform T1)
	{		
		// The previous pair's collision is restored first, so only the newest object stays
		// ignored.
		if(trnsfrmGravityTriggerIgnore != null)
		{
			Physics.IgnoreCollision(trnsfrmGravityTriggerIgnore.collider, transform.collider, false);
		}
		
		trnsfrmGravityTriggerIgnore = T1;
		Physics.IgnoreCollision(trnsfrmGravityTriggerIgnore.collider, transform.collider, true);
	}
		
}
