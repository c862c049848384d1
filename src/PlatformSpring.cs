/*
 * When something enters its trigger, pushes the Player-tagged rigidbody along a direction built
 * from three per-axis Inspector choices.
 */
using UnityEngine;

public class PlatformSpring : MonoBehaviour 
{
	public float fltBounceForce = 500f;
	
	public enum enumBounceDirectionX
	{
		none,
		left,
		right
	}
	public enumBounceDirectionX enumIntendedX;
	
	public enum enumBounceDirectionY
	{
		none,
		up,
		down
	}
	public enumBounceDirectionY enumIntendedY;
	
	public enum enumBounceDirectionZ
	{
		none,
		forward,
		backward
	}
	public enumBounceDirectionZ enumIntendedZ;
	
	/// <summary>
	/// The axis parts are summed without normalizing: left plus up gives (-1, 1, 0), about 1.41
	/// long, which turns a 500 force into about 707. If every axis is none, the vector stays zero
	/// and the spring pushes nothing.
	/// </summary>
	private Vector3 m_vctNewBounceDirection;
	
	// Use this for initialization
	void Awake () 
	{
		//Bounce direction for left and right.
		switch (enumIntendedX)
		{
		case PlatformSpring.enumBounceDirectionX.left:
			m_vctNewBounceDirection += Vector3.left;
			break;
			
		case PlatformSpring.enumBounceDirectionX.right:
			m_vctNewBounceDirection += Vector3.right;
			break;
		}
		
		//Bounce direction for up and down.
		switch (enumIntendedY)
		{
		case PlatformSpring.enumBounceDirectionY.up:
			m_vctNewBounceDirection += Vector3.up;
			break;
			
		case PlatformSpring.enumBounceDirectionY.down:
			m_vctNewBounceDirection += Vector3.down;
			break;
		}
		
		//Bounce direction for forward and backward.
		switch (enumIntendedZ)
		{
		case PlatformSpring.enumBounceDirectionZ.forward:
			m_vctNewBounceDirection += Vector3.forward;
			break;
			
		case PlatformSpring.enumBounceDirectionZ.backward:
			m_vctNewBounceDirection += Vector3.back;
			break;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		//Push the player in the bounce direction.
		other = GameObject.FindWithTag("Player").gameObject.collider;
		
		
		// The force goes to whichever object FindWithTag returns, not necessarily the collider
		// that entered, and uses AddForce's default continuous mode for this single call.
		GameObject.FindWithTag("Player").gameObject.rigidbody.AddForce(m_vctNewBounceDirection*fltBounceForce);
	}
}
