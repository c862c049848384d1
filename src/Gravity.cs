/*
 * Runs a player's gravity switch as a timed rotation plus a two-phase velocity change, sharing
 * state with the Movement component. ChangeGravity stores the new direction and facing, then a
 * coroutine disables movement for fltTimeToRotate seconds while each physics step eases the
 * rotation, and at the end it snaps the rotation and resets Movement to still. ResetGravity stores
 * a target velocity and sets the decelerate state. Each FixedUpdate then runs the phase named by
 * Movement.enumCurrentState: it slows the body until it switches itself to accelerate, then pushes
 * the velocity toward the target.
 */
using UnityEngine;
using System.Collections;

public class Gravity : MonoBehaviour {
    public Vector3 vctCurrentGravityDirection; 
	public float fltRotSpeed = 0.005f;
	public float fltTimeToRotate = 1f;

    public float fltDecelTresh = 1f;
    public float fltDecelSpeed = 2f;
    public float fltAccelSpeed = 3f;

    private Vector3 m_vctIntendedGravDir;
    private char m_charAxisDirection;
    public bool blnIsNew;
    public bool blnIsMoveDisabled;

    private Quaternion m_quatNewRotation;
    private Movement m_movement;

	void Awake () 
    {
        vctCurrentGravityDirection = Vector3.down;
        m_movement = GetComponent<Movement>();
	}

    void FixedUpdate()
    {
        SwitchStatements();
        RotateThePlayer();
    }

	void RotateThePlayer()
	{

        // Sets new look direction
		if (blnIsNew) 
		{
            // This runs from FixedUpdate, so deltaTime is the fixed step: with a 0.02 step and
            // fltRotSpeed 0.005 the blend factor is 0.0001. The snap at the end of
            // StartRotatingPlayer completes the turn.
            transform.rotation = Quaternion.Lerp(transform.rotation, m_quatNewRotation, Time.deltaTime * fltRotSpeed);
        }

	}
    void SwitchStatements()
    {
        switch(m_movement.enumCurrentState)
        {
            case Movement.enumPlayerStates.changingGravity_Decelerate:
                DecelerateGravity();
                break;
            case Movement.enumPlayerStates.changingGravity_Accelerate:
                AccelerateGravity();
                break;
            case Movement.enumPlayerStates.still:
                break;
        }
    }
		
    //Called externally by an item with a new gravity direction
	public void ChangeGravity(Vector3 newGravDirection, Vector3 lookDir)
	{
		vctCurrentGravityDirection = newGravDirection;

        m_quatNewRotation = new Quaternion();
		blnIsNew = true;

        //Rotation after losing velocity
        m_quatNewRotation.SetLookRotation(lookDir, -vctCurrentGravityDirection);

		StartCoroutine(StartRotatingPlayer());

		AkSoundEngine.PostEvent ("PLAY_GRAVITY_SWITCH", this.gameObject);
	}

    //Called at the beginning of the decelerate and acceleration period
    public void ResetGravity(Vector3 moveTwrdsVel)
    {
        
        m_vctIntendedGravDir = moveTwrdsVel;

        m_movement.enumCurrentState = Movement.enumPlayerStates.changingGravity_Decelerate;
    }

    //******Decelerate Section******//
    void DecelerateGravity()
    {     
        Vector3 intendedVelTwrdsZero = Vector3.zero;

        // Lerp clamps its factor to 0..1, so with fltDecelSpeed at its default of 2 the velocity
        // becomes zero in a single step.
        rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, intendedVelTwrdsZero, fltDecelSpeed);

        // One axis inside plus or minus fltDecelTresh is enough, so a velocity of (5, 0, 5) moves
        // straight to accelerating.
        if (rigidbody.velocity.x < fltDecelTresh && rigidbody.velocity.x > -fltDecelTresh ||
            rigidbody.velocity.y < fltDecelTresh && rigidbody.velocity.y > -fltDecelTresh ||
            rigidbody.velocity.z < fltDecelTresh && rigidbody.velocity.z > -fltDecelTresh)
        {
            m_movement.enumCurrentState = Movement.enumPlayerStates.changingGravity_Accelerate;
        }
    }
    //******Acceleration Section******//
    void AccelerateGravity()
    {
        if (vctCurrentGravityDirection == Vector3.down)
        {
            rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, m_vctIntendedGravDir, fltAccelSpeed);
        }
        else if (vctCurrentGravityDirection == Vector3.up)
        {
            rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, m_vctIntendedGravDir, fltAccelSpeed);
        }
        else if (vctCurrentGravityDirection == Vector3.left)
        {
            // For sideways gravity the stored components rotate from (x, y, z) to (y, z, x), so a
            // target of (0, -10, 0) becomes (-10, 0, 0) along the x axis.
            Vector3 twrdsX = new Vector3(m_vctIntendedGravDir.y, m_vctIntendedGravDir.z, m_vctIntendedGravDir.x);
            rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, twrdsX, fltAccelSpeed);
        }
        else if (vctCurrentGravityDirection == Vector3.right)
        {
            Vector3 twrdsX = new Vector3(m_vctIntendedGravDir.y, m_vctIntendedGravDir.z, m_vctIntendedGravDir.x);
            rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, twrdsX, fltAccelSpeed);
        }
        else if (vctCurrentGravityDirection == Vector3.forward)
        {
            // For forward or back gravity, y and z swap, which turns (0, -10, 0) into (0, 0, -10).
            Vector3 twrdsX = new Vector3(m_vctIntendedGravDir.x, m_vctIntendedGravDir.z, m_vctIntendedGravDir.y);
            rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, twrdsX, fltAccelSpeed);
        }
        else if (vctCurrentGravityDirection == Vector3.back)
        {
            Vector3 twrdsX = new Vector3(m_vctIntendedGravDir.x, m_vctIntendedGravDir.z, m_vctIntendedGravDir.y);
            rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, twrdsX, fltAccelSpeed);
        }
    }

    // Disables player movement and enables rotation.
	// Enables player movement when rotation is finalized.
	IEnumerator StartRotatingPlayer()
	{
		blnIsNew = true;
		m_movement.moveDisabled = true;


		yield return new WaitForSeconds (fltTimeToRotate);

        // Clears Movement's stored previous velocity and returns it to the still state, which ends
        // any decelerate or accelerate phase.
        m_movement.vctPreviousVelocity = Vector3.zero;

        m_movement.enumCurrentState = Movement.enumPlayerStates.still;
		blnIsNew = false;
		m_movement.moveDisabled = false;
        transform.rotation = m_quatNewRotation; 
	}
}
