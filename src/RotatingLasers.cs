/*
 * Spins the object about its local Y axis; at a 0.02 s fixed step, 25 gives half a degree per
 * call.
 */
using UnityEngine;


public class RotatingLasers : MonoBehaviour 
{
	public int rotationSpeed = 25;

	
	void FixedUpdate() 
	{
		transform.Rotate(0, rotationSpeed  * Time.deltaTime, 0);
	}
}
