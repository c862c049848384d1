/*
 * Pauses the player by saving the Movement component's current state and setting it to frozen,
 * then restores the saved state on resume. Awake picks controller or keyboard mode once. In
 * keyboard mode P pauses and a GUILayout menu resumes or quits. In controller mode the Start
 * button toggles pause, and the left stick and Action1 choose between resume and quit.
 */
using UnityEngine;
using InControl;

public class Pause : MonoBehaviour {
	private bool paused = false;

	/// <summary>
	/// Controller menu selection: 0 is resume, 1 is quit.
	/// </summary>
	private int pausedItem = 0;

	private bool usingController = false;

	/// <summary>
	/// Latch that allows one selection change per stick push, until the stick returns to the dead
	/// zone.
	/// </summary>
	private bool dontMoveActive = false;

	public Texture selectedBtnTexture;
	public Texture notSelectedBtnTexture;

	public Movement.enumPlayerStates storedState;

	//==============================

	// Use this for initialization
	void Awake () {
		InputDevice device = InputManager.ActiveDevice;

		// Decided once at Awake; a device connected later does not switch the mode.
		if (device.Name != "NullInputDevice")
			usingController = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		HandleControllerMovement();

		if (usingController)
		{
			if (Input.GetButtonDown ("Start"))
			{
				if (!paused)
				{
					paused = true;
					storedState = GetComponent<Movement>().enumCurrentState;
					GetComponent<Movement>().enumCurrentState = Movement.enumPlayerStates.frozen;
				}
				else
				{
					paused = false;
					GetComponent<Movement>().enumCurrentState = storedState;
				}
			} 
		}
		else if (!usingController)
		{
			// P only pauses; unpausing in keyboard mode goes through the Unpause button in OnGUI.
			if (Input.GetKeyDown (KeyCode.P))
			{
				if (!paused)
				{
					paused = !paused;
					Screen.showCursor = true;
					storedState = GetComponent<Movement>().enumCurrentState;
					GetComponent<Movement>().enumCurrentState = Movement.enumPlayerStates.frozen;
				}
			}
		}
	}

	void OnGUI()
	{
		if (paused)
		{
			if (!usingController)
			{
				GUILayout.Label("PAUSED");
				if (GUILayout.Button("Unpause"))
				{
					paused = false;
					Screen.showCursor = false;
					GetComponent<Movement>().enumCurrentState = storedState;
				}
				
				if (GUILayout.Button("Exit Game"))
				{
					Application.Quit();
				}
			}
			else if (usingController)
			{
				// Only the highlight follows pausedItem here; selection and activation happen in
				// HandleControllerMovement.
				switch (pausedItem)
				{
					case 0:
						if (GUI.Button(new Rect(10,10,50,50), selectedBtnTexture))
						{
							
						}
						
						if (GUI.Button(new Rect(10,70,50,30), notSelectedBtnTexture))
						{
							
						}
						break;
					case 1:
						if (GUI.Button (new Rect (10, 10, 50, 50), notSelectedBtnTexture))
						{
							
						}
						
						if (GUI.Button (new Rect (10, 70, 50, 30), selectedBtnTexture))
						{
							
						}
						break;
				}
			}
		}
		
	}


	private void HandleControllerMovement()
	{
		InputDevice device = InputManager.ActiveDevice;
		
		// Dead zone of 0.19 on both axes; the latch clears here even while the game is not paused.
		if ((device.LeftStickX > -0.19f && device.LeftStickX < 0.19f) &&
						(device.LeftStickY > -0.19f && device.LeftStickY < 0.19f) && dontMoveActive == true)
		{
			dontMoveActive = false;
		}
		
		if (paused && usingController)
		{
			// Up and down both flip between the two items, and an X value outside the dead zone
			// blocks the move, so diagonal pushes are ignored.
			if (device.LeftStickY > 0.19f && 
			    (device.LeftStickX > -0.19f && device.LeftStickX < 0.19f) &&
			    dontMoveActive == false)
			{
				switch (pausedItem)
				{
					case 0: pausedItem = 1; break;
					case 1: pausedItem = 0; break;
				}
				
				dontMoveActive = true;
			}
			
			if (device.LeftStickY < -0.19f && 
			    (device.LeftStickX > -0.19f && device.LeftStickX < 0.19f) &&
			    dontMoveActive == false)
			{
				switch (pausedItem)
				{
					case 0: pausedItem = 1; break;
					case 1: pausedItem = 0; break;
				}
				
				dontMoveActive = true;
			}
			
			if (device.Action1.WasPressed)
			{
				switch (pausedItem)
				{
					case 0:
						paused = false;
						GetComponent<Movement>().enumCurrentState = storedState;
						break;
					case 1: Application.Quit(); break;
				}
			}
		}
	}
}
