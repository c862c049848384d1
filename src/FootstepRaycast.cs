/*
 * Each physics step starts a coroutine that casts a 0.05-unit ray straight down, stores the
 * floor's tag on the first hit after a miss, and re-arms hasNotStepped on any miss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FootstepRaycast : MonoBehaviour {

	public string floorTag;
	RaycastHit hit = new RaycastHit();
	public bool hasNotStepped;
	
	void FixedUpdate () 
	{
		// hasNotStepped inside StepCheck keeps a step from being taken twice.
		StartCoroutine(StepCheck());
	}

	IEnumerator StepCheck()
	{
		if(Physics.Raycast(transform.position,Vector3.down,out hit,0.05f))
		{
			if(hasNotStepped)
			{
				hasNotStepped = false;
				floorTag = hit.collider.gameObject.tag;
				if(floorTag == "Untagged")
				{
					Debug.Log("Here");
				}else
				if(floorTag == "dirtGround")
				{

				}else
				{
					Debug.Log("Standing on " + floorTag);
				}
				// audio is the legacy AudioSource shortcut; the wait lasts its clip length.
				float interval = audio.clip.length;
				yield return new WaitForSeconds(interval);
			}
		}else 
		{
			hasNotStepped = true;
		}

	}
}
