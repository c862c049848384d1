/*
 * A trigger pickup: it hands currentType to a Player-tagged collider's PlayerPowerup, then
 * destroys itself so it is collected only once.
 */
using UnityEngine;

public class CollectPowerUp : MonoBehaviour {

	public PlayerPowerup.enumPowerups currentType = PlayerPowerup.enumPowerups.noPowerup;
	
	// WHEN THE TRIGGER ENTERS A PLAYER
	
		void OnTriggerEnter (Collider other) {
			

		if(other.tag == "Player") {
			other.GetComponent<PlayerPowerup>().GivePowerUp(currentType);
			
			Destroy(gameObject);
		}
	}
}
