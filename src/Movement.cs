/*
 * Moves a rigidbody player across surfaces whose gravity can point along any of the six world
 * axes. Update reads mouse, keyboard or controller input on the local or owned copy to turn,
 * request jumps and pick a state. Copies owned by another player instead turn a synced animation
 * number into a state and animator flags. FixedUpdate runs Move, which projects facing onto the
 * plane across gravity, damps and builds a planar velocity, and writes it into the rigidbody
 * beside the kept gravity-axis speed. Coroutines handle boosts and stuns, and triggers and
 * collisions set the finish, surface-sound and jump flags.
 */
using UnityEngine;
using System.Collections;

public class Movement : MonoBehaviour {
	
	//Interpolation
	public Vector3 startPos;
	public Vector3 endPos;

	private float _timeStartedLerping;
	private bool _isLerping;
	public float timeTakenDuringLerp = 1f;
	public float distanceToMove = 1f;

	//Movement Bools
	public bool blnCanJump = true;
	/// <summary>
	/// Set on the first finish-line trigger and checked there, so the finish is reported once.
	/// </summary>
	public bool hasFinished = false;
	/// <summary>
	/// Read by CalculateForce when the planar speed passes fltMovementSpeed.
	/// </summary>
	public bool isNormalizing = false;
	/// <summary>
	/// Set by every collision enter and cleared when a stun starts; the stun coroutine polls it to
	/// end the pushback early.
	/// </summary>
	public bool hasHitWall = false;

	//Movement Effects
	public GameObject boostTrail;

	//Animations
	public Animator anim;
	/// <summary>
	/// Pending jump request. Move adds the jump impulse on each physics step while it is true, and
	/// only the collision callbacks clear it.
	/// </summary>
	public bool m_blnJumping;
	/// <summary>
	/// Both input handlers require this, and it starts false, so jumping stays off until something
	/// sets it.
	/// </summary>
	public bool allowedToJump = false;

	/// <summary>
	/// Copied from NetworkManager in Start. When true, only the copy whose networkView is mine
	/// reads input and moves.
	/// </summary>
	public bool m_blnIsOnNetwork;
	
	//Gravity Variables
	public float fltGravityHorizontal = 0f;

	/// <summary>
	/// Working values reset to the Norm values in Start and after a boost; the boost coroutine
	/// raises them while it runs.
	/// </summary>
	[HideInInspector]public float fltAcceleration;
	[HideInInspector]public float fltMovementSpeed;
	
	/// <summary>
	/// Planar velocity is multiplied by this on every physics step. On keyboard input HandleStates
	/// overwrites it with 0.9 when still and 0.966 when running, so the inspector value only lasts
	/// until the first state change.
	/// </summary>
	[Range(0f, 1f)]
	public float fltDrag = 0.98f;
	
	
	public float fltMaxSpeedNorm = 250f;
	public float fltAccelerationNorm = 12f;
	public float fltGravityVertical = 5f;
	/// <summary>
	/// Negative because Jump pushes along the gravity direction, so -10 means 10 against gravity.
	/// </summary>
	public float fltJumpForce = -10f;
	
	public float fltSensitivityMouseX = 15f;
	public float fltSensitivityControllerX = 15f;

	//Force Vars
	Vector2 m_vctMyForward;
	/// <summary>
	/// Forward and right of the player projected onto the two world axes across gravity; they are
	/// rebuilt on each moving physics step.
	/// </summary>
	Vector2 m_vctMyRight;
	
	/// <summary>
	/// Planar velocity kept between physics steps in that same two-axis frame. ApplyForce writes it
	/// into the rigidbody, so zeroing it stops planar motion.
	/// </summary>
	[HideInInspector]public Vector2 vctPreviousVelocity = Vector2.zero;
	Vector2 m_vctDesiredDirection;
	
	//Player States
	private Gravity gravity;

	/// <summary>
	/// Move's switch handles only still, running, boosting, inAir and frozen; any other state skips
	/// everything but the jump check.
	/// </summary>
	public enumPlayerStates enumCurrentState;
	/// <summary>
	/// Last state Move posted sound events for; comparing it with the current state makes those
	/// events fire once per change.
	/// </summary>
	public enumPlayerStates enumPreviousState = enumPlayerStates.still;

	public SoundMaterialState currentSoundMaterial;

	/// <summary>
	/// Added to the collider's half-height for the ground ray, so ground within 0.3 units past the
	/// collider's extent counts.
	/// </summary>
	public float fltGroundDistCheck = 0.3f;
	private float m_fltDistToGround;
	/// <summary>
	/// Speed along the gravity direction, measured in ApplyForce and subtracted in Jump.
	/// </summary>
	private float m_fltSubtractFromJumpForce;

	public bool moveDisabled = false;

	//Reverse Buttons
	[HideInInspector]public bool forwardRev = false;
	[HideInInspector]public bool backRev = false;
	[HideInInspector]public bool leftRev = false;
	[HideInInspector]public bool rightRev = false;


	//Input Control
	[SerializeField]private bool m_usingController = false;

	/// <summary>
	/// Synced number: 0 still, 1 running, 2 inAir, 3 and 4 gravity accelerate and decelerate. The
	/// owner writes it and other copies read it.
	/// </summary>
	public int intAnimationState = 0;

	/// <summary>
	/// Latch so that leaving the frozen start state happens only once.
	/// </summary>
	private bool gameStarted = false;
	
	void Awake()
	{
		// Done in Awake so gravity is set before any Start or physics step reads it.
		gravity = gameObject.GetComponent<Gravity>();
	}
	
	
	// Use this for initialization
	void Start () {
		
		// Hides and locks the cursor so that mouse X can drive turning.
		Screen.showCursor = false;
		Screen.lockCursor = true;
		
		DetectController();
		
		fltAcceleration = fltAccelerationNorm;
		fltMovementSpeed = fltMaxSpeedNorm;
		
		m_blnIsOnNetwork = NetworkManager.gblnNetworkIsOn;
		
		// World-space half-height of the collider, the base length of the IsGrounded ray.
		m_fltDistToGround = collider.bounds.extents.y;

		// Networked players start frozen and stay that way until NetworkManager reports that the
		// game has started.
		if (m_blnIsOnNetwork)
			enumCurrentState = enumPlayerStates.frozen;

	}
	
	// Update is called once per frame
	void Update () {

		// Runs on every copy, owned or not, clearing blnCanJump whenever the ground ray misses.
		HandleIfCanJump();

		// Owned networked copy: unfreeze once at game start, handle input, then publish the state
		// as a number.
		if(m_blnIsOnNetwork && networkView.isMine)
		{
			if (!gameStarted) {
				if (NetworkManager.gblnGameStarted)
				{
					enumCurrentState = enumPlayerStates.still;
					gameStarted = true;
				}
			}

			HandleNetworkInput();

			//Handle Animations
			if (enumCurrentState == enumPlayerStates.still)
				intAnimationState = 0;
			
			else if (enumCurrentState == enumPlayerStates.running)
				intAnimationState = 1;

			else if (enumCurrentState == enumPlayerStates.inAir)
				intAnimationState = 2;
			
			else if (enumCurrentState == enumPlayerStates.changingGravity_Accelerate)
				intAnimationState = 3;
			
			else if (enumCurrentState == enumPlayerStates.changingGravity_Decelerate)
				intAnimationState = 4;
			
		} else {
			// Reached by the offline player, since an owned networked copy takes the branch above.
			if(!m_blnIsOnNetwork || m_blnIsOnNetwork && networkView.isMine)
			{
				if (!gameStarted) {
					if (NetworkManager.gblnGameStarted)
					{
						enumCurrentState = enumPlayerStates.still;
						gameStarted = true;
					}
				}

				HandleNetworkInput();
			}
			else if(!networkView.isMine)
			{
				//Handle Animations
				if (intAnimationState == 0)
				{
					// Copies owned elsewhere only mirror the owner: the number from
					// OnSerializeNetworkView sets their state and animator flags, and no input is
					// read for them here.
					enumCurrentState = enumPlayerStates.still;
					anim.SetBool("Running", false);
					anim.SetBool("Jumping", false);
					anim.SetBool("Gravity", false);
				}
				else if (intAnimationState == 1)
				{
					enumCurrentState = enumPlayerStates.running;
					anim.SetBool("Running", true);
					anim.SetBool("Jumping", false);
					anim.SetBool("Gravity", false);
				}
				else if (intAnimationState == 2)
				{
					enumCurrentState = enumPlayerStates.inAir;
					anim.SetBool("Running", false);
					anim.SetBool("Jumping", true);
					anim.SetBool("Gravity", false);
				}
				else if (intAnimationState == 3)
				{
					enumCurrentState = enumPlayerStates.changingGravity_Accelerate;
					anim.SetBool("Running", false);
					anim.SetBool("Jumping", false);
					anim.SetBool("Gravity", true);
				}
				else if (intAnimationState == 4)
				{
					enumCurrentState = enumPlayerStates.changingGravity_Decelerate;
					anim.SetBool("Running", false);
					anim.SetBool("Jumping", false);
					anim.SetBool("Gravity", true);
				}
			}
		}
	}

	/// <summary>
	/// Only clears the flag; collisions set it again, so leaving the ground blocks jumping until
	/// contact returns.
	/// </summary>
	void HandleIfCanJump()
	{
		if(!IsGrounded())
			blnCanJump = false;
	}
	
	/// <summary>
	/// Physics movement runs only for the offline player or the owned copy.
	/// </summary>
	void FixedUpdate()
	{

		if(m_blnIsOnNetwork && networkView.isMine)
		{			
			Move();
		} 
		else if(!m_blnIsOnNetwork)
		{
			Move();
		}
	}
	
	void ToggleCursor()
	{
		
		if(Input.GetKey(KeyCode.Escape))
			Screen.lockCursor = false;
		else
			Screen.lockCursor = true;
		
	}
	
	
	/// <summary>
	/// Keyboard input runs before the state update, and controller input runs after it.
	/// </summary>
	void HandleNetworkInput()
	{
		if(m_blnIsOnNetwork && networkView.isMine)
		{
			if(m_usingController)
			{
				HandleStates();
				HandleInputController();
			}
			else
			{
				HandleInputKeyboard();
				HandleStates();
			}
		}
		else if(!m_blnIsOnNetwork)
		{
			if(m_usingController)
			{
				HandleStates();
				HandleInputController();
			}
			else
			{
				HandleInputKeyboard();
				HandleStates();
			}
		}
	}
	
	/// <summary>
	/// Turns by right stick X times sensitivity each frame, e.g. 0.5 × 15 = 7.5 degrees. Unlike the
	/// keyboard path, a jump here also needs no jump already pending.
	/// </summary>
	void HandleInputController()
	{
		InControl.InputDevice target = InControl.InputManager.ActiveDevice;
		
		//Camera pan
		transform.Rotate(0f, target.RightStickX * fltSensitivityControllerX, 0f);
		
		//Jump
		if(target.Action1.WasPressed && blnCanJump && IsGrounded() && !m_blnJumping && allowedToJump && enumCurrentState != enumPlayerStates.frozen)
		{
			m_blnJumping = true;
		}
		
	}
	
	void HandleInputKeyboard()
	{
		//Camera pan
		transform.Rotate(0f, Input.GetAxis("Mouse X") * fltSensitivityMouseX, 0f);
		
		//Jump
		if(Input.GetKeyDown(KeyCode.Space) && blnCanJump && IsGrounded() && allowedToJump && enumCurrentState != enumPlayerStates.frozen)
		{
			m_blnJumping = true;
		}
		
	}
	
	/// <summary>
	/// The ray starts at the pivot and points along local down, so it follows the player to any
	/// gravity; e.g. half-height 1 plus 0.3 gives a 1.3-unit ray.
	/// </summary>
	public bool IsGrounded(){
		return Physics.Raycast(transform.position, -transform.up, m_fltDistToGround + fltGroundDistCheck);
	}
	
	/// <summary>
	/// Each moving state runs the same four steps in order, because each step reads fields set by
	/// the one before: plane axes, input direction, velocity, and then the write to the rigidbody.
	/// </summary>
	void Move()
	{
		switch(enumCurrentState)
		{
		case enumPlayerStates.still:
			DetermineGravityDirection();
			DetermineMovementDirection();
			CalculateForce();
			ApplyForce();
			if (enumPreviousState != enumCurrentState)
			{ 
				// Only Sand and Metal have events; Metal uses the concrete footstep events.
				if (currentSoundMaterial == SoundMaterialState.Sand)
					AkSoundEngine.PostEvent("STOP_FS_SAND", this.gameObject);
				if (currentSoundMaterial == SoundMaterialState.Metal)
					AkSoundEngine.PostEvent("STOP_FS_CONCRETE", this.gameObject);
				enumPreviousState = enumCurrentState;
			}
			break;

		case enumPlayerStates.running:
			DetermineGravityDirection();
			DetermineMovementDirection();
			CalculateForce();
			ApplyForce();
			if (enumPreviousState != enumCurrentState)
			{ 
				if (currentSoundMaterial == SoundMaterialState.Sand)
				{
					AkSoundEngine.PostEvent("STOP_FS_SAND", this.gameObject);
					AkSoundEngine.PostEvent("PLAY_FS_SAND", this.gameObject);
				}
				if (currentSoundMaterial == SoundMaterialState.Metal)
				{
					AkSoundEngine.PostEvent("STOP_FS_CONCRETE", this.gameObject);
					AkSoundEngine.PostEvent("PLAY_FS_CONCRETE", this.gameObject);
				}
				enumPreviousState = enumCurrentState;
			}
			break;

		// No sound handling and no enumPreviousState update, so the next change is still compared
		// with the state before boosting.
		case enumPlayerStates.boosting:
			DetermineGravityDirection();
			DetermineMovementDirection();
			CalculateForce();
			ApplyForce();
			break;

		case enumPlayerStates.inAir:
			DetermineGravityDirection();
			DetermineMovementDirection();
			CalculateForce();
			ApplyForce();
			if (enumPreviousState != enumCurrentState)
			{ 
				// Entering inAir stops the footsteps and plays the jump sound for the current
				// surface, once.
				if (currentSoundMaterial == SoundMaterialState.Sand)
				{
					AkSoundEngine.PostEvent("STOP_FS_SAND", this.gameObject);
					AkSoundEngine.PostEvent("PLAY_JUMP_SAND", this.gameObject);
				}
				if (currentSoundMaterial == SoundMaterialState.Metal)
				{
					AkSoundEngine.PostEvent("STOP_FS_CONCRETE", this.gameObject);
					AkSoundEngine.PostEvent("PLAY_JUMP_CONCRETE", this.gameObject);
				}
				enumPreviousState = enumCurrentState;
			}
			break;

		case enumPlayerStates.frozen:
			// No gravity impulse is added while frozen, and velocity is zeroed on every step.
			FreezeAllMovement();
			if (enumPreviousState != enumCurrentState)
			{ 
				if (currentSoundMaterial == SoundMaterialState.Sand)
					AkSoundEngine.PostEvent("STOP_FS_SAND", this.gameObject);
				if (currentSoundMaterial == SoundMaterialState.Metal)
					AkSoundEngine.PostEvent("STOP_FS_CONCRETE", this.gameObject);
				enumPreviousState = enumCurrentState;
			}
			break;
		}
		
		// Runs after the state's velocity write, so the impulse adds to the velocity set on this
		// step.
		if(m_blnJumping && enumCurrentState != enumPlayerStates.frozen)
		{
			Jump();
		}		
	}

	/// <summary>
	/// Clears the stored planar velocity as well, so movement does not resume at the old speed when
	/// the freeze ends.
	/// </summary>
	void FreezeAllMovement()
	{
		this.rigidbody.velocity = Vector3.zero;
		vctPreviousVelocity = Vector2.zero;
	}
	
	/// <summary>
	/// Matches the gravity direction to a world axis by exact equality; any other direction keeps
	/// the previous axes. For example, with gravity down, a forward of (0,0,1) becomes (0,1) from x
	/// and z. These axis pairs must match the ones ApplyForce writes back.
	/// </summary>
	void DetermineGravityDirection()
	{
		
		if(gravity.vctCurrentGravityDirection == Vector3.left || gravity.vctCurrentGravityDirection == Vector3.right)
		{
			m_vctMyForward = new Vector2(transform.forward.y, transform.forward.z);
			m_vctMyRight = new Vector2(transform.right.y, transform.right.z);
		}
		else if(gravity.vctCurrentGravityDirection == Vector3.forward || gravity.vctCurrentGravityDirection == Vector3.back)
		{
			m_vctMyForward = new Vector2(transform.forward.x, transform.forward.y);
			m_vctMyRight = new Vector2(transform.right.x, transform.right.y);
		}
		else if(gravity.vctCurrentGravityDirection == Vector3.up || gravity.vctCurrentGravityDirection == Vector3.down)
		{
			m_vctMyForward = new Vector2(transform.forward.x, transform.forward.z);
			m_vctMyRight = new Vector2(transform.right.x, transform.right.z);
		}
		
	}
	
	void DetermineMovementDirection()
	{
		
		m_vctDesiredDirection = Vector2.zero;
		
		//Horizontal movement
		float fltHorizontal = 0f;
		float fltVertical = 0f;
		
		float fltRawVertical = Input.GetAxisRaw("Horizontal");
		float fltRawForward = Input.GetAxisRaw("Vertical");
		
		// Example: with rightRev set, pressing right (1) gives -1 and pressing left stays -1, so
		// both move left. With leftRev set, pressing left (-1) gives 1.
		if((rightRev && leftRev) || (!rightRev && (!leftRev)))
		{
			fltHorizontal = Input.GetAxisRaw("Horizontal");
		}
		else if(rightRev) 
		{
			if(fltRawVertical > 0f)
				fltHorizontal = -Input.GetAxisRaw("Horizontal");
			else
				fltHorizontal = Input.GetAxisRaw("Horizontal");
		}
		else if(leftRev)
		{
			if(fltRawVertical < 0f)
				fltHorizontal = Mathf.Abs(Input.GetAxisRaw("Horizontal"));
			else
				fltHorizontal = Input.GetAxisRaw("Horizontal");
		}
		
		//Vertical movement
			if((forwardRev && backRev) || (!forwardRev && (!backRev)))
		{
			fltVertical = Input.GetAxisRaw("Vertical");
		}
		else if(forwardRev)
		{
			if(fltRawForward > 0f)
				fltVertical = -Input.GetAxisRaw("Vertical");
			else
				fltVertical = Input.GetAxisRaw("Vertical");
		}
		else if(backRev)
		{
			if(fltRawForward < 0f)
				fltVertical = Mathf.Abs(Input.GetAxisRaw("Vertical"));
			else
				fltVertical = Input.GetAxisRaw("Vertical");
		}
		
		
		
		if(!m_usingController)
		{
			// The two axes are added without normalizing, so a diagonal pushes harder than a
			// single key.
			m_vctDesiredDirection += fltHorizontal * m_vctMyRight + fltVertical * m_vctMyForward;
		} else {
			
			InControl.InputDevice target = InControl.InputManager.ActiveDevice;
			
			float fltXAxis = target.LeftStickX;
			float fltYAxis = target.LeftStickY;
			
			
			//Controller Dead Zones:
			if(fltXAxis < 0.19f && fltXAxis > -0.19f)
				fltXAxis = 0f;
			
			if(fltYAxis < 0.19f && fltYAxis > -0.19f)
				fltYAxis = 0f;
			
			
			
			if((forwardRev && backRev) || (!forwardRev && (!backRev)))
			{
				float temp = fltYAxis;
				fltYAxis = temp;
			}
			else if(forwardRev) 
			{
				if(fltYAxis > 0f)
					fltYAxis *= -1;
			}
			else if(backRev && fltYAxis < 0f)
			{
				fltYAxis = Mathf.Abs(fltYAxis);
			}
			
			m_vctDesiredDirection += (m_vctMyForward * fltYAxis);
			
			if((rightRev && leftRev) || (!rightRev && (!leftRev)))
			{
				float temp = fltXAxis;
				fltXAxis = temp;
			}
			else if(rightRev) 
			{
				if(fltXAxis > 0f)
					fltXAxis *= -1;
			}
			else if(leftRev && fltXAxis < 0f)
			{
				fltXAxis = Mathf.Abs(fltXAxis);
			}
			
			m_vctDesiredDirection += (m_vctMyRight * fltXAxis);
			
			if(enumCurrentState == enumPlayerStates.sliding)
			{
				m_vctDesiredDirection += m_vctMyForward;
			}
		}
		
	}
	
	/// <summary>
	/// Adds direction × acceleration × step time, then applies drag. Example: from rest, direction
	/// (0,1), acceleration 12 and a 0.02 s step give (0, 0.24), and × 0.966 gives (0, 0.232).
	/// </summary>
	void CalculateForce()
	{
		
		// At a local up speed of 20 or more, input is ignored and the speed decays by 0.9 per
		// step.
		if(transform.InverseTransformDirection(rigidbody.velocity).y < 20)
		{
			vctPreviousVelocity += m_vctDesiredDirection * fltAcceleration * Time.deltaTime;
			
			vctPreviousVelocity *= fltDrag;
		} else {
			vctPreviousVelocity *= 0.9f;	
		}
		
		if(vctPreviousVelocity.magnitude > fltMovementSpeed)
		{
			if(isNormalizing)
			{
				vctPreviousVelocity.Normalize();	
			}
			
			vctPreviousVelocity *= fltMovementSpeed; 
		}
		
	}
	
	/// <summary>
	/// Changes state only outside gravity changes, moveDisabled and frozen. While blnCanJump holds,
	/// input picks still or running; otherwise the state is inAir. A controller stick at exactly
	/// ±0.19 matches neither branch, so the state stays.
	/// </summary>
	void HandleStates()
	{
		
		if(!m_usingController)
		{
			if(enumCurrentState != enumPlayerStates.changingGravity_Accelerate && enumCurrentState != enumPlayerStates.changingGravity_Decelerate && enumCurrentState != enumPlayerStates.moveDisabled && enumCurrentState != enumPlayerStates.frozen)
			{
				if(blnCanJump)
				{
					if(Input.GetAxisRaw("Vertical") == 0f && Input.GetAxisRaw("Horizontal") == 0f && enumCurrentState != enumPlayerStates.still)
					{
						anim.SetBool("Running", false);
						enumCurrentState = enumPlayerStates.still;
						
						fltDrag = 0.9f;
					} else if(Input.GetAxisRaw("Vertical") != 0f || Input.GetAxisRaw("Horizontal") != 0f && enumCurrentState != enumPlayerStates.running)
					{
						anim.SetBool("Running", true);
						enumCurrentState = enumPlayerStates.running;
						
						fltDrag = 0.966f;
					}
				} else if(enumCurrentState != enumPlayerStates.inAir)
				{
					enumCurrentState = enumPlayerStates.inAir;	
				}
				
			}
		} 
		else 
		{
			InControl.InputDevice target = InControl.InputManager.ActiveDevice;
			if(enumCurrentState != enumPlayerStates.changingGravity_Accelerate && enumCurrentState != enumPlayerStates.changingGravity_Decelerate && enumCurrentState != enumPlayerStates.moveDisabled && enumCurrentState != enumPlayerStates.frozen)
			{
				
				if(blnCanJump)
				{
					if(target.LeftStickY < 0.19f && target.LeftStickX < 0.19f 
					   && target.LeftStickY > -0.19f && target.LeftStickX > -0.19f && enumCurrentState != enumPlayerStates.still)
					{
						anim.SetBool("Running", false);
						enumCurrentState = enumPlayerStates.still;
					} 
					else if(target.LeftStickY > 0.19f || target.LeftStickY < -0.19f || target.LeftStickX > 0.19f || target.LeftStickX < -0.19f)
					{
						if(enumCurrentState != enumPlayerStates.running)
						{
							anim.SetBool("Running", true);
							enumCurrentState = enumPlayerStates.running;
						}
					}
				} else if(enumCurrentState != enumPlayerStates.inAir)
				{
					enumCurrentState = enumPlayerStates.inAir;	
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Puts vctPreviousVelocity into the two plane axes and keeps the rigidbody's own speed on the
	/// gravity axis. It then adds a gravity impulse, e.g. 5 × 0.02 = 0.1 per step.
	/// </summary>
	void ApplyForce()
	{
		
		Vector3 vctForceDir = Vector3.zero;
		
		if(gravity.vctCurrentGravityDirection == Vector3.left || gravity.vctCurrentGravityDirection == Vector3.right)
		{
			vctForceDir = new Vector3(gameObject.rigidbody.velocity.x, vctPreviousVelocity.x, vctPreviousVelocity.y);
			
			if(gravity.vctCurrentGravityDirection == Vector3.left)
			{
				// The velocity component along gravity, which is positive while falling with it.
				m_fltSubtractFromJumpForce = -gameObject.rigidbody.velocity.x;
			}
			else
			{
				m_fltSubtractFromJumpForce = gameObject.rigidbody.velocity.x;
			}
			
		}
		else if(gravity.vctCurrentGravityDirection == Vector3.forward || gravity.vctCurrentGravityDirection == Vector3.back)
		{
			vctForceDir = new Vector3(vctPreviousVelocity.x, vctPreviousVelocity.y, gameObject.rigidbody.velocity.z);
			
			if(gravity.vctCurrentGravityDirection == Vector3.forward)
			{
				m_fltSubtractFromJumpForce = gameObject.rigidbody.velocity.z;
			}
			else
			{
				m_fltSubtractFromJumpForce = -gameObject.rigidbody.velocity.z;
			}
			
		}
		else if(gravity.vctCurrentGravityDirection == Vector3.up || gravity.vctCurrentGravityDirection == Vector3.down)
		{
			vctForceDir = new Vector3(vctPreviousVelocity.x, gameObject.rigidbody.velocity.y, vctPreviousVelocity.y);
			
			if(gravity.vctCurrentGravityDirection == Vector3.up)
			{
				m_fltSubtractFromJumpForce = gameObject.rigidbody.velocity.y;
			}
			else
			{
				m_fltSubtractFromJumpForce = -gameObject.rigidbody.velocity.y;
			}
			
		}
		
		
		
		// Overwriting velocity on every step replaces any plane-axis velocity that collisions gave
		// the rigidbody.
		gameObject.rigidbody.velocity = vctForceDir;
		
		rigidbody.AddForce(gravity.vctCurrentGravityDirection * fltGravityVertical * Time.deltaTime, ForceMode.Impulse);
	
	}
	
	/// <summary>
	/// Example: falling at 3 gives -10 - 3 = -13, so the impulse is 13 against gravity and also
	/// cancels the fall; rising at 4 gives -10 + 4 = -6.
	/// </summary>
	void Jump()
	{
		gameObject.rigidbody.AddForce(gravity.vctCurrentGravityDirection * (fltJumpForce - m_fltSubtractFromJumpForce), ForceMode.Impulse);
	}
	
	/// <summary>
	/// Checked once in Start, so a device connected later is not picked up.
	/// </summary>
	void DetectController()
	{
		InControl.InputDevice target = InControl.InputManager.ActiveDevice;
		
		if(target.Name != "NullInputDevice")
		{
			m_usingController = true;	
		}
	}
	
	public void ActivatePlayerBoost()
	{
		Boost boost = transform.GetComponent<Boost>();
		
		// Ignored while a boost is running. The sound and log still happen on every copy.
		if(boost.currentBoostState == Boost.BoostState.notBoosting)
		{
			AkSoundEngine.PostEvent("PLAY_SPEED_BOOSTS", this.gameObject);
			Debug.Log("Boosting");
			// Only the owner's copy has its camera: the coroutine is local only.
			if(networkView.isMine)
				StartCoroutine(BoostPlayerForDuration(boost));
		}
	}
	
	/// <summary>
	/// Example with a 4 s duration: for about 1 s the FOV eases toward 95, then it is set to 90 for
	/// a 2 s wait, then it eases back until 4 s. The raised speed and acceleration last the whole
	/// time.
	/// </summary>
	IEnumerator BoostPlayerForDuration(Boost boostScript)
	{
		float startTime = Time.time;
		Camera playerCamera = transform.Find("Main Camera").GetComponent<Camera>();	//Gets the player's attached camera. Local only.
		// Targets 5 under the original FOV so the lerp reaches it sooner; the last step adds the 5
		// back.
		float defaultCameraFOV = playerCamera.fieldOfView - 5;
		float targetCameraFOV = 95;
		
		boostScript.currentBoostState = Boost.BoostState.Boosting;
		
		//Increases player's movement and acceleration speed
		fltMovementSpeed = fltMaxSpeedNorm + boostScript.fltBoostAmt;
		fltAcceleration = fltAccelerationNorm + boostScript.fltAccelAmt;

		Debug.Log(name + " Before: " + fltMovementSpeed + " || " + fltAcceleration + playerCamera.fieldOfView);
		
		//Apply boost for duration.
		while(Time.time - startTime < boostScript.fltBoostDuration*0.25f)
		{			
			// The lerp factor scales with duration, e.g. 0.016 × 4 = 0.064 per frame.
			playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, targetCameraFOV, Time.deltaTime * boostScript.fltBoostDuration);
			
			yield return null;
		}
		
		playerCamera.fieldOfView = targetCameraFOV-5;
		yield return new WaitForSeconds(boostScript.fltBoostDuration*0.5f);
		while(Time.time - startTime < boostScript.fltBoostDuration)
		{	
			playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, defaultCameraFOV, Time.deltaTime * boostScript.fltBoostDuration);
			
			yield return null;
		}
		
		playerCamera.fieldOfView = defaultCameraFOV+5;

		fltMovementSpeed = fltMaxSpeedNorm;
		fltAcceleration = fltAccelerationNorm;
		Debug.Log(name + " After: " + fltMovementSpeed + " || " + fltAcceleration + " || Time: " + (Time.time - startTime) + " || " + Time.fixedDeltaTime);
		
		boostScript.currentBoostState = Boost.BoostState.notBoosting;
		
	}
	
	[RPC]
	public void ActivatePlayerStun()
	{
		// Cleared first so that an earlier collision does not end this stun at once.
		hasHitWall = false;
		StartCoroutine(StunPlayerForDuration(1f));
	}
	
	/// <summary>
	/// While frozen, Move zeroes velocity, so this coroutine alone moves the player, linearly along
	/// the forward captured at the start; e.g. halfway through, 1.5 units back. A collision snaps
	/// the player to 2 units back instead.
	/// </summary>
	IEnumerator StunPlayerForDuration(float stunDuration)
	{
		float elapsedTime = 0f;

		float stunPushbackDistance = 3;

		Vector3 startingPos = transform.position;
		Vector3 targetPosition = startingPos - transform.forward*stunPushbackDistance;
		
		enumCurrentState = enumPlayerStates.frozen;
		
		while(elapsedTime < stunDuration)
		{
			if(hasHitWall)
			{
				enumCurrentState = enumPlayerStates.still;
				transform.position = startingPos - transform.forward*(stunPushbackDistance - 1);
				break;
			}
			
			transform.position = Vector3.Lerp(startingPos, targetPosition, elapsedTime/stunDuration);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		Debug.Log("End Stunt");
		enumCurrentState = enumPlayerStates.still;
	}
    
    void OnTriggerEnter(Collider other)
	{
		// Stops the player and tells the other players, buffered for those who join later.
		// Returning skips the other trigger checks.
		if(other.gameObject.tag == "FinishLine" && !hasFinished)
		{
			this.rigidbody.velocity = Vector3.zero;
			vctPreviousVelocity = Vector3.zero;
			moveDisabled = true;
			print ("Finished");
			hasFinished = true;
			other.GetComponent<FinishLineManager>().networkView.RPC ("UpdateList",RPCMode.OthersBuffered, gameObject.GetComponent<PlayerManager>().colCurrentPlayer.ToString());
			return;
		}
		if(other.gameObject.name == "BoostZone"){
			ActivatePlayerBoost();
		}

		// Entering switches the footsteps from sand to concrete, and OnTriggerExit reverses the
		// switch.
		if(other.gameObject.name == "Audio_Trigger_Footstep")
		{
			AkSoundEngine.PostEvent("STOP_FS_SAND", this.gameObject);
			AkSoundEngine.PostEvent("PLAY_FS_CONCRETE", this.gameObject);
			
			currentSoundMaterial = SoundMaterialState.Metal;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.name == "Audio_Trigger_Footstep")
		{
			AkSoundEngine.PostEvent("STOP_FS_CONCRETE", this.gameObject);
			AkSoundEngine.PostEvent("PLAY_FS_SAND", this.gameObject);

			currentSoundMaterial = SoundMaterialState.Sand;
		}
	}

	public enum SoundMaterialState
	{
		Sand,
		Metal,
		Concrete
	}
	
	/// <summary>
	/// Any new contact, wall or floor, allows jumping again and clears a pending jump.
	/// </summary>
	public void OnCollisionEnter(Collision other)
	{
		hasHitWall = true;
		blnCanJump = true;
		m_blnJumping = false;
		Debug.Log(other.gameObject.name);
	}

	public void OnCollisionStay(Collision other)
	{
		blnCanJump = true;
		m_blnJumping = false;
	}
	
	public void OnCollisionExit(Collision other)
	{
		// Leaving contact blocks jumping until the next collision.
		blnCanJump = false;
		m_blnJumping = false;
	}

	/// <summary>
	/// Only the animation number travels: the owner writes it and other copies read it.
	/// </summary>
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		int data = 0;
		
		if(stream.isWriting)
		{
			data = intAnimationState;
			stream.Serialize(ref data);
		}
		else
		{
			stream.Serialize(ref data);
			intAnimationState = data;
		}		
	}
	
	/// <summary>
	/// The declaration order sets these values, which differ from the intAnimationState numbers.
	/// </summary>
	public enum enumPlayerStates
	{
		changingGravity_Decelerate,
		changingGravity_Accelerate,
		running,
		still,
		moveDisabled,
		boosting,
		sliding,
		inAir,
		frozen
	}
}
