using UnityEngine;

/// <summary>
/// Moves back and forth on each axis with a non-zero direction, between start plus min and start
/// plus max on that axis.
/// </summary>
public class FloatingPlatforms : MonoBehaviour {

	//----------- PUBLICS -------------

	//Input Horizontal Vertical transform - Used to see which direction our platforms are traveling
	public bool blnRelativeToWorld; //locaql = false, world = true
	//Direction
	[Range(-1, 1)] //-1 is to the left, on the X, 1 to the right, 0 is no movement across
	public float fltX;
	[Range(-1, 1)] //-1 is down, 1 is up
	public float fltY;
	[Range(-1, 1)]
	public float fltZ;

	//How far, relative to our start, we go before switching directions
	[Range(-50, 50)]	public float fltMinX;
	[Range(-50, 50)]	public float fltMaxX;
	[Range(-50, 50)]	public float fltMinY;
	[Range(-50, 50)]	public float fltMaxY;
	[Range(-50, 50)]	public float fltMinZ;
	[Range(-50, 50)]	public float fltMaxZ;

	//How fast it moves
	[Range(-50, 50)]	public float fltSpeed;

	//----------- PRIVATES -----------

	//Store our starting position
	private Vector3 m_vctStartLoc;
	private Vector3 m_vctMoveDir;

	//Whether we're traveling positively on some axis 
	private bool m_blnXSwitch = true;
	private bool m_blnYSwitch = true;
	private bool m_blnZSwitch = true;

	//------- START --------
	void Start () 
	{
		m_vctStartLoc = transform.position;
		// The direction is read once here, so inspector changes made after Start have no effect.
		m_vctMoveDir = new Vector3(fltX, fltY, fltZ);
		// A negative direction or speed heads for the min bound first.
		m_blnXSwitch = fltX * fltSpeed >= 0;
		m_blnYSwitch = fltY * fltSpeed >= 0;
		m_blnZSwitch = fltZ * fltSpeed >= 0;
	}

	//------- UPDATE --------
	void Update () 
	{
		MovePlatform();
	}

	//------- MOVE --------
	void MovePlatform()
	{
		//Local - object space
		//worl/global- world/global space
		if(blnRelativeToWorld == true)
		{
			// The bounds are always compared with the world position, even when moving in
			// Space.Self.
			transform.Translate(m_vctMoveDir * Time.deltaTime * fltSpeed, Space.World);
		}
		else if(blnRelativeToWorld == false)
		{
			transform.Translate(m_vctMoveDir * Time.deltaTime * fltSpeed, Space.Self);
		}

		//Check the minimums/maximums

		if(m_vctMoveDir.x != 0)
		{
			UsingDirX();
		}
		if(m_vctMoveDir.y != 0)
		{
			UsingDirY();
		}
		if(m_vctMoveDir.z != 0)
		{
			UsingDirZ();
		}
	}

	//---------------------- METHODS TO SWITCH DIRECTIONS ---------------

	void UsingDirX()
	{
		if(m_blnXSwitch == true)
		{
			// A true switch means the platform is heading for the max bound. With start x 10, max
			// 5 and min -5, it turns at 15 and again at 5.
			if(transform.position.x >= m_vctStartLoc.x + fltMaxX)
			{
				// Only the sign flips, so the speed stays the same. The turn happens after the
				// frame that crossed the bound, so it can overshoot by one step.
				m_vctMoveDir =  new Vector3(m_vctMoveDir.x * -1, m_vctMoveDir.y, m_vctMoveDir.z);
				m_blnXSwitch = false;
			}
		}
		if(m_blnXSwitch == false)
		{
			if(transform.position.x <= (m_vctStartLoc.x+fltMinX))
			{
				m_vctMoveDir = new Vector3(m_vctMoveDir.x * -1, m_vctMoveDir.y, m_vctMoveDir.z);
				m_blnXSwitch = true;
			}
		}
	}
	
	void UsingDirY()
	{
		if(m_blnYSwitch == true)
		{
			if(transform.position.y >= m_vctStartLoc.y + fltMaxY)  
			{
				m_vctMoveDir =  new Vector3(m_vctMoveDir.x, m_vctMoveDir.y * -1, m_vctMoveDir.z);
				m_blnYSwitch = false;
			}
		}
		if(m_blnYSwitch == false)
		{
			if(transform.position.y <= (m_vctStartLoc.y + fltMinY)) 
			{
				m_vctMoveDir = new Vector3(m_vctMoveDir.x, m_vctMoveDir.y * -1, m_vctMoveDir.z);
				m_blnYSwitch = true;
			}
		}
	}
	
	void UsingDirZ()
	{
		if(m_blnZSwitch == true)
		{
			if(transform.position.z >= m_vctStartLoc.z + fltMaxZ)  
			{
				m_vctMoveDir =  new Vector3(m_vctMoveDir.x, m_vctMoveDir.y, m_vctMoveDir.z * -1);
				m_blnZSwitch = false;
			}
		}
		if(m_blnZSwitch == false)
		{
			if(transform.position.z <= m_vctStartLoc.z + fltMinZ) 
			{
				m_vctMoveDir = new Vector3(m_vctMoveDir.x, m_vctMoveDir.y, m_vctMoveDir.z * -1);
				m_blnZSwitch = true;
			}
		}
	}
}
