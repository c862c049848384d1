using UnityEngine;

public class ConveyerBelt : MonoBehaviour {

	//Speed's pdated to be variable
	public float fltSpeed = 10.0f;
	public bool blnBeltOn = true;
	
	//Character is on the conveyor belt, so we'll move him
	void OnCollisionStay (Collision other){
		if(blnBeltOn){
			// The touching object needs a Rigidbody. It moves fltSpeed units per second along the
			// belt's forward.
			other.rigidbody.MovePosition(other.transform.position + transform.forward * Time.deltaTime * fltSpeed);
		}
	}
}
