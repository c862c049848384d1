using UnityEngine;

/// <summary>
/// Covers both trigger and solid colliders. The Player-tagged object must carry a Movement
/// component.
/// </summary>
public class PlayerStunTrigger : MonoBehaviour {

	// TRIGGER STUNNING THE PLAYER
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			other.GetComponent<Movement>().ActivatePlayerStun();
		}
	}

	// STUN THE PLAYER BLUNT
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == "Player") {
			other.gameObject.GetComponent<Movement>().ActivatePlayerStun();
		}
	}
}
