/*
 * Bobs the object by adding a scaled sine of real time to its local y each physics step.
 */
using UnityEngine;

public class Object_Float : MonoBehaviour {
	public Vector3 tempPosition;
	public float verticalSpeed;
	public float horizontalSpeed;
	public float amplitude;

	void Start () {
		tempPosition = gameObject.transform.localPosition;
	}

	void FixedUpdate () {
		tempPosition.y += Mathf.Sin(Time.realtimeSinceStartup * verticalSpeed) * amplitude;
		transform.localPosition = tempPosition;
	}
}
