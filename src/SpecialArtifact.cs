/*
 * Destroys its own GameObject when a collider tagged Player enters its trigger; other tags do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpecialArtifact : MonoBehaviour {
	private static Dictionary<string,int> dictTags;

	void OnTriggerEnter(Collider collider)
	{

		switch(collider.gameObject.tag)
		{
			case "Player":
			Destroy(gameObject);
			break;
		}
	}

}
