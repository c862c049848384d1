/*
 * Pushes objects tagged Player along world +x while they stay inside this trigger.
 */
using UnityEngine;

public class FanVelocity : MonoBehaviour {
	public int velocitySpeed = 10;

	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player")
		{
			other.rigidbody.AddForce(Vector3.right * velocitySpeed);
		}
	}
}
