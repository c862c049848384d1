/*
 * Moves the hammer five units along its local negative x whenever anything enters this trigger.
 */
using UnityEngine;

public class Pendulum : MonoBehaviour {
    public GameObject goHammer;
	// Use this for initialization
	void OnTriggerEnter (Collider other) {
        if (other.gameObject)
        {
            goHammer.transform.Translate(-5, 0, 0);
        }
	}
}
