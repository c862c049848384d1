/*
 * Spins the object about its local X axis at rotationSpeed degrees per second; inside FixedUpdate,
 * 500 at a 0.02 s step turns 10 degrees per call.
 */
using UnityEngine;

public class RotatingFan : MonoBehaviour {

	public int rotationSpeed = 500;
	
	void FixedUpdate() {
		transform.Rotate(rotationSpeed * Time.deltaTime, 0, 0);
	}
}
