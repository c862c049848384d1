/*
 * Displays a toggleable debug panel for the player object it sits on, reading grounded state,
 * boost and gravity from the Movement, Boost and Gravity components on the same GameObject. Update
 * caches those values and handles the Tab and N keys; OnGUI draws them alongside live rigidbody
 * velocity, plus a button that teleports the object.
 */
using UnityEngine;

public class Debug_UI : MonoBehaviour
{
	public bool display;
	private Movement m_m;
	private Boost m_b;
	private Gravity gravity;
	private bool isGrounded;
	private float currentBoost;
	private Vector3 currentGravity;
	private GameObject Player;

	// Use this for initialization
	private void Start()
	{
		display = false;
		m_m = gameObject.GetComponent<Movement>();
		m_b = gameObject.GetComponent<Boost>();
		gravity = gameObject.GetComponent<Gravity>();
		Player = gameObject;
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Copied each frame for OnGUI to display; velocity is instead read live inside OnGUI.
		isGrounded = m_m.blnCanJump;
		currentBoost = m_b.fltCurBoostAvail;
		currentGravity = gravity.vctCurrentGravityDirection;


		// Only the locally owned network instance toggles, so other players' copies of this
		// component keep their panels hidden.
		if (Input.GetKeyUp(KeyCode.Tab) && networkView.isMine)
		{
 			display = !display;
		}
		
		// N flips Movement.isNormalizing, but only while the panel is shown.
		if (display && Input.GetKeyDown(KeyCode.N))
		{
			if (!m_m.isNormalizing)
			{
				m_m.isNormalizing = true;
			}
			else
			{
				m_m.isNormalizing = false;
			}
		}

	}

	private void OnGUI()
	{
		if (display)
		{
			GUI.BeginGroup(new Rect(0, 0, 150, 290));
			GUI.Box (new Rect (0,0,150,290), "Debug");
			GUI.Label (new Rect (15, 25, 150, 100), "Grounded: " + isGrounded);
			GUI.Label (new Rect (15, 50, 150, 100), "Current Boost: " + currentBoost.ToString("0.0"));
			GUI.Label (new Rect (15, 75, 150, 100), "Current Gravity: " + currentGravity);
			GUI.Label (new Rect (15, 110, 150, 100), "Current Velocity: " + Player.rigidbody.velocity);
			// Drops the y component, so the speed shown is horizontal only; e.g. velocity (3, -9,
			// 4) gives 5.0.
			Vector2 XZspeedOnly = new Vector2(Player.rigidbody.velocity.x, Player.rigidbody.velocity.z);
			GUI.Label (new Rect (15, 145, 150, 100), "Current Speed: " + XZspeedOnly.magnitude.ToString("0.0"));
			GUI.Label (new Rect (15, 175, 150, 100), "Instructions");
			GUI.Label (new Rect (15, 190, 150, 100), "W, A, S, D - Move");
			GUI.Label (new Rect (15, 205, 150, 100), "Spacebar - Jump");
			GUI.Label (new Rect (15, 220, 150, 100), "Shift - Boost");
			GUI.Label (new Rect (15, 235, 150, 100), "N to toggle Normalize");
			GUI.Label (new Rect (15, 250, 150, 100), "Normalize: " + m_m.isNormalizing);
			GUI.EndGroup ();

			// Placed outside the group, so its rect is in screen coordinates, just below the
			// 290-pixel panel; pressing it sets the object's position to a fixed world point.
			if (GUI.Button(new Rect(15, 300, 150, 100), "Move To End"))
			{
				gameObject.transform.position = new Vector3(-496.445f, 219.0827f, 196.5223f);
			}
		}
		else
		{
			return;
		}

	}
}
