/*
 * Pushes the camera away from nearby walls. FixedUpdate casts rays forward, back, right and left
 * of the parent against wallMask and sets the hitting flags. Update reads those flags and eases
 * the camera's local position toward homePos, offset by leverage away from each side that is hit.
 * With no hits, or with both sides of an axis hit, it eases back to homePos.
 */
using UnityEngine;

public class CameraWallRig : MonoBehaviour
{
	public LayerMask wallMask;

	RaycastHit m_rayFwd;          
	RaycastHit m_rayRight;       
	RaycastHit m_rayLeft;        
	RaycastHit m_rayBack;	     
	public float fltRayDist; 

	public bool rightHitting;       
	public bool leftHitting;        
	public bool frontHitting;      
	public bool backHitting;        

	/// <summary>
	/// Local distance the camera shifts away from each side that is hit.
	/// </summary>
	public float leverage = 0.0f; 
	[Range(0f, 1f)]
	public float smoothing;

	/// <summary>
	/// Rest position captured in Start; every target below is an offset from it.
	/// </summary>
	public Vector3 homePos;

	void Start()
	{
		homePos = transform.localPosition;
	}

	void Update () 
	{
		MoveCamera (); 
	}


	void FixedUpdate()
	{
		CastAllRays ();
		DebugRays ();
	}

	void DebugRays()
	{
		Debug.DrawRay (transform.position, transform.parent.forward * fltRayDist, Color.red);
		Debug.DrawRay (transform.position, transform.parent.right * fltRayDist, Color.red);
	}

	void MoveCamera()
	{
		//This is here for when the key has been released
		if (frontHitting == false && rightHitting == false && leftHitting == false && backHitting == false || frontHitting && backHitting || rightHitting && leftHitting) 
		{
			// Once the camera is exactly at homePos this block is skipped and the offsets below
			// are used; with no hits they add up to homePos.
			if (transform.localPosition != homePos)
			{
				// The blend factor is smoothing times deltaTime, so with smoothing 1 at 60 frames
				// per second each frame covers about 1.7% of the remaining gap.
				transform.localPosition = Vector3.Lerp (transform.localPosition, homePos, smoothing * Time.deltaTime);

				// Snaps the last 0.15 so the lerp does not creep toward homePos forever.
				if (Mathf.Abs (Vector3.Distance (transform.localPosition, homePos)) < 0.15f)
				transform.localPosition = homePos;

				return;
			}
		}
      
		// Example: with front and right hit and leverage 0.5, the target is homePos plus (-0.5, 0,
		// -0.5).
		Vector3 vecMove = homePos;

		if (frontHitting == true) 
		{
			vecMove += new Vector3 (0, 0, -leverage);
		}

		if (rightHitting == true) 
		{
			vecMove += new Vector3(-leverage, 0f, 0f);
		}

		if (backHitting == true) 
		{
			vecMove += new Vector3(0, 0, leverage);
		}

		if (leftHitting == true) 
		{
			vecMove += new Vector3(leverage, 0f, 0f);
		}



		transform.localPosition = Vector3.Lerp (transform.localPosition, vecMove, smoothing * Time.deltaTime);
	}

	void CastAllRays()
	{
		// A hit whose collider is null leaves the flag at its previous value.
		if (Physics.Raycast (transform.position, transform.parent.forward, out m_rayFwd, fltRayDist, wallMask)) 
		{
			if (m_rayFwd.transform.collider != null) 
			{
				frontHitting = true;
			}
		} 
		else
		{
			frontHitting = false;
		}

		if (Physics.Raycast (transform.position, -transform.parent.forward, out m_rayBack, fltRayDist, wallMask)) 
		{
			if (m_rayBack.transform.collider != null) 
			{
				backHitting = true;
			}
		} 
		else
		{
			backHitting = false;
		}

		if (Physics.Raycast (transform.position, transform.parent.transform.right, out m_rayRight, fltRayDist, wallMask)) 
		{
			if (m_rayRight.transform.collider != null) 
			{
				rightHitting = true;
			}
		} 
		else
		{
			rightHitting = false;
		}

		if (Physics.Raycast (transform.position, -transform.parent.transform.right, out m_rayLeft, fltRayDist, wallMask)) 
		{
			if (m_rayLeft.transform.collider != null) 
			{
				leftHitting = true;
			}
		} 
		else
		{
			leftHitting = false;
		}


	}
}
