/*
 * Moves the camera up and down along a sine wave while the parent Movement is running and able to
 * jump, scaling the bob by how far the movement axes are pushed.
 */
using UnityEngine;

public class CameraBob : MonoBehaviour
{
	private float bobbingSpeed = 0.3f;
	private float bobbingAmount = 0.18f;
	private float midpoint = 2.0f;
	private float timer = 0.0f;

	[SerializeField] private Movement m_m;

	void Awake()
	{
		m_m = transform.parent.GetComponent<Movement> ();
	}

	void Update () 
	{
		switch(m_m.enumCurrentState)
		{
		case Movement.enumPlayerStates.running:
			if(m_m.blnCanJump)
			BobCamera ();
			break;
		case Movement.enumPlayerStates.sliding:
			break;
		default:
			break;
		}
	}

	void BobCamera()
	{
		float waveslice = 0.0f;
		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		float translateCamera = 0.0f;

		waveslice = Mathf.Sin(timer);
		// The timer steps 0.3 per frame and wraps back by 2π, so the sine input stays small.
		timer = timer + bobbingSpeed;

		if (timer > Mathf.PI * 2.0f) 
		{
			timer = timer - (Mathf.PI * 2.0f);
		}

		if (waveslice != 0)
		{
			float totalAxes = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
			float translateChange = waveslice * bobbingAmount;
			// Example: horizontal 0.8 and vertical 0.6 sum to 1.4, clamped to 1, so full 0.18
			// amplitude and y swings 1.82 to 2.18.
			totalAxes = Mathf.Clamp (totalAxes, 0.0f, 1.0f);
			translateChange = totalAxes * translateChange;
			translateCamera = midpoint + translateChange;
		}
		else
		{
			translateCamera = midpoint;
		}

		transform.localPosition = new Vector3(transform.localPosition.x, translateCamera, transform.localPosition.z);
	}
}
