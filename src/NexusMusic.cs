/*
 * Any trigger entry flags a win on WwiseGlobal's GameplayMusic.
 */
using UnityEngine;

public class NexusMusic : MonoBehaviour {
	void OnTriggerEnter()
	{
		GameObject.Find ("WwiseGlobal").GetComponent<GameplayMusic> ().hasWon = true;
	}
}
