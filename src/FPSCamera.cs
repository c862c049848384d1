using UnityEngine;
using InControl;

/* 
 * 
 * This Script does not contain the camera bobbing 
 * 
 */


public class FPSCamera : MonoBehaviour 
{


	[Range (0.0f, 10.0f)]
	public float fltSensitivityControllerY;

	[Range (0.0f, 10.0f)]
	public float fltSensitivityMouseY;

	[Range (0.0f, 10.0f)]
	public float fltVerticalLookRange = 45.0f;

	private float m_vertLookDownMax;
	private float m_vertLookUpMax;

	[SerializeField] private bool m_usingController = false;
	
	void Awake()
	{
		ClampCamera ();
	}

	void Start ()
	{
		SetUpNetworkConnection ();
		DetectController ();
	}
	
	void Update () 
	{
		if (m_usingController == true) 
		{
			LookController ();
		} 
		else 
		{
			LookMouse ();
		}
	}

	/// <summary>
	/// Called only from Awake, so later changes to fltVerticalLookRange do not move these limits.
	/// </summary>
	void ClampCamera()
	{
		// Euler x reads 0 to 360, so the negative side wraps. A range of 45 gives limits of 315
		// and 45.
		m_vertLookDownMax = 360f - fltVerticalLookRange;
		m_vertLookUpMax = fltVerticalLookRange;
	}

	void SetUpNetworkConnection()
	{
		if (NetworkManager.gblnNetworkIsOn == true) 
		{
			// Copies of the camera owned by other players are deactivated and their NetworkView
			// removed.
			if(networkView.isMine == false)
			{
				this.gameObject.name = "Not Main Camera";
				gameObject.SetActive(false);
				Destroy(gameObject.GetComponent<NetworkView>());
			}		
		}
	}

	void DetectController()
	{
		var inputDevice = InputManager.ActiveDevice;
		
		// Checked once at Start: any real device switches to stick look for the rest of the
		// session.
		if (inputDevice.Name != "NullInputDevice") 
		{
			m_usingController = true;
		}
	}

	void LookMouse()
	{
		float translateChange = Input.GetAxis ("Mouse Y");
		translateChange *= fltSensitivityMouseY;
		// Mouse Y is negated, so moving the mouse up lowers x.
		// Wrapped to 0 to 360, so a fast move past either end still lands on one side.
		float translateCamera = Mathf.Repeat (transform.localEulerAngles.x + (translateChange * -1), 360f);
		fltVerticalLookRange = Mathf.Clamp (fltVerticalLookRange, 0.0f, 89.0f);

		// The 180 bound tells which side of zero the angle wrapped to. Past a limit on that side,
		// it snaps to the limit.
		if (translateCamera >= 180 && translateCamera < m_vertLookDownMax) 
		{	
			translateCamera = m_vertLookDownMax;
		}
		
		if (translateCamera < 180 && translateCamera > m_vertLookUpMax) 
		{
			translateCamera = m_vertLookUpMax;				
		}

		// y and z are forced to zero, so yaw has to come from a parent.
		transform.localEulerAngles = new Vector3 (translateCamera, 0.0f, 0.0f);
	}

	void LookController()
	{
		var inputDevice = InputManager.ActiveDevice;
		float translateChange = inputDevice.RightStickY;

		float translateCamera = transform.localEulerAngles.x + ((translateChange * fltSensitivityControllerY) * -1);
		fltVerticalLookRange = Mathf.Clamp (fltVerticalLookRange, 0.0f, 89.0f);
		if (translateCamera > 270 && translateCamera < m_vertLookDownMax) 
		{	
			translateCamera = m_vertLookDownMax;
		}

		if (translateCamera < 90 && translateCamera > m_vertLookUpMax) 
		{
			translateCamera = m_vertLookUpMax;				
		}

		transform.localEulerAngles = new Vector3 (translateCamera, 0.0f, 0.0f);
	}
}
