/*
 * Every physics step casts 18 short rays from the object's position: six along its local axes,
 * four flat diagonals and eight corner diagonals, each limited to the gravityRays layers and
 * m_fltRayDist. When a ray's nearest hit is tagged GravityTrigger, the hit object's material
 * colour is scaled to whole 0–255 channels and DetectPixels compares it with six inspector
 * colours. A match calls SwitchGravity, which reads direction, forward, velocity and mesh from the
 * hit object's GravChanger and hands them to this object's Gravity and IgnoringScript components.
 * Exceptions inside each tagged-hit branch are swallowed per ray.
 */
using UnityEngine;

using System;

public class TextureReader : MonoBehaviour 
{
	/// <summary>
	/// Only colliders on these layers can be hit; because the nearest hit is the one reported, an
	/// untagged object on a listed layer in front of a trigger hides it from that ray.
	/// </summary>
	public LayerMask gravityRays;
	/// <summary>
	/// One hit result per ray direction, written by the Physics.Raycast calls in CastAllRays and
	/// passed by value to DetectPixels.
	/// </summary>
	RaycastHit m_rayFwd;		
	RaycastHit m_rayBkwrd;
	RaycastHit m_rayLeft;
	RaycastHit m_rayRight;
	RaycastHit m_rayUp;
	RaycastHit m_rayDwn;
	RaycastHit m_rayFrntRight;
	RaycastHit m_rayFrntLeft;
	RaycastHit m_rayBkRight;
	RaycastHit m_rayBkLeft;
	RaycastHit m_rayFrntRightUp;
	RaycastHit m_rayFrntLeftUp;
	RaycastHit m_rayFrntRightDwn;
	RaycastHit m_rayFrntLeftDwn;
	RaycastHit m_bkRightUp;
	RaycastHit m_bkLeftUp;
	RaycastHit m_bkRightDwn;
	RaycastHit m_bkLeftDwn;
	/// <summary>
	/// Per-ray colours in 0–255 units, numbered in cast order: 1 forward, 2 backward, 3 right, 4
	/// left, 5 up, 6 down, 7–10 flat diagonals, 11–18 corner diagonals; each is set just before
	/// DetectPixels and zeroed right after.
	/// </summary>
	Vector3 vct_pixelUV;
	Vector3 vct_pixelUV2;
	Vector3 vct_pixelUV3;
	Vector3 vct_pixelUV4;
	Vector3 vct_pixelUV5;
	Vector3 vct_pixelUV6;
	Vector3 vct_pixelUV7;
	Vector3 vct_pixelUV8;
	Vector3 vct_pixelUV9;
	Vector3 vct_pixelUV10;
	Vector3 vct_pixelUV11;
	Vector3 vct_pixelUV12;
	Vector3 vct_pixelUV13;
	Vector3 vct_pixelUV14;
	Vector3 vct_pixelUV15;
	Vector3 vct_pixelUV16;
	Vector3 vct_pixelUV17;
	Vector3 vct_pixelUV18;
	/// <summary>
	/// The six trigger colours on the 0–255 scale; because DetectPixels compares exactly against
	/// rounded channels, only whole numbers can ever match, e.g. (255, 128, 0) matches a material
	/// colour of (1, 0.5, 0).
	/// </summary>
	[SerializeField] Vector3 vct_upVals;
	[SerializeField] Vector3 vct_fwrdVals;
	[SerializeField] Vector3 vct_bkwrdVals;
	[SerializeField] Vector3 vct_leftVals;
	[SerializeField] Vector3 vct_rightVals;
	[SerializeField] Vector3 vct_dwnVals;
	/// <summary>
	/// Reach of every ray in world units from transform.position, held to 0.1–1 in the inspector;
	/// with the default 0.10 a trigger surface must lie within a tenth of a unit of the pivot.
	/// </summary>
	[Range(.1f,1.0f)]
	[SerializeField] float m_fltRayDist = 0.10f;
	/// <summary>
	/// When set, FixedUpdate also draws the forward ray after the casts.
	/// </summary>
	[SerializeField] bool m_debuggingActive;
	
	/// <summary>
	/// Runs at the fixed physics rate, so all 18 casts and any gravity switches happen per physics
	/// step rather than per rendered frame.
	/// </summary>
	void FixedUpdate()
	{
		CastAllRays();
		if(m_debuggingActive)
		{
			DebugRays();
		}
	}

	/// <summary>
	/// Draws only the forward ray, in red, at the same length as the cast; the other 17 directions
	/// are not drawn.
	/// </summary>
	void DebugRays()
	{
		//forward
		Debug.DrawRay(transform.position,(transform.forward*m_fltRayDist),Color.red);
	}

	/// <summary>
	/// The 18 blocks below share one pattern and run in a fixed order; only the direction and the
	/// pair of fields differ, and several rays touching the same trigger in one step can each reach
	/// SwitchGravity.
	/// </summary>
	void CastAllRays()
	{
		//forward
		if(Physics.Raycast(transform.position,transform.forward,out m_rayFwd,m_fltRayDist,gravityRays))
		{
			// RaycastHit.transform is the rigidbody's transform when the hit collider has one, so
			// the tag and later the GravChanger are looked up on that object.
			if(m_rayFwd.transform.tag == "GravityTrigger")
			{
				// Any exception here, such as from a hit object with no renderer or, inside
				// SwitchGravity, one without a GravChanger or this object without an
				// IgnoringScript, is swallowed so the remaining rays still run this step.
				try
				{
					// The compared value is the material's colour property; reading
					// renderer.material gives that renderer its own material instance.
					Color rayValue = m_rayFwd.transform.renderer.material.color;
					// Channels run 0–1 and are scaled to 0–255; Mathf.RoundToInt sends halves to
					// the even integer, so 0.5 gives 127.5 and then 128.
					vct_pixelUV.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV.z = Mathf.RoundToInt(rayValue.b * 255);
				
					// The hit goes along with the colour because SwitchGravity needs it to find
					// the trigger's GravChanger.
					DetectPixels(vct_pixelUV.x,
					             vct_pixelUV.y,
					             vct_pixelUV.z, 
                                 m_rayFwd);
					// Clearing here means the field is non-zero only during DetectPixels; if an
					// exception skips this step, the last colour stays until a later untagged hit
					// or successful read clears it.
					if (vct_pixelUV != Vector3.zero)
					{
						vct_pixelUV = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				// Reached when the nearest hit is on a listed layer but not tagged GravityTrigger;
				// a complete miss leaves the field as it was.
				if (vct_pixelUV != Vector3.zero)
				{
					vct_pixelUV = Vector3.zero;	
				}	
			}
		}
		//Backward
		if(Physics.Raycast(transform.position,-transform.forward,out m_rayBkwrd,m_fltRayDist,gravityRays))
		{
			// Backward ray along -transform.forward, stored in m_rayBkwrd and vct_pixelUV2;
			// otherwise the same steps as the forward block.
			if(m_rayBkwrd.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayBkwrd.transform.renderer.material.color;
					vct_pixelUV2.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV2.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV2.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV2.x,
					             vct_pixelUV2.y,
					             vct_pixelUV2.z,
                                 m_rayBkwrd);
					if (vct_pixelUV2 != Vector3.zero)
					{
						vct_pixelUV2 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV2 != Vector3.zero)
				{
					vct_pixelUV2 = Vector3.zero;	
				}	
			}
		}
		//right
		if(Physics.Raycast(transform.position,transform.right,out m_rayRight,m_fltRayDist,gravityRays))
		{
			// Right ray along transform.right into m_rayRight and vct_pixelUV3; right is numbered
			// before left.
			if(m_rayRight.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayRight.transform.renderer.material.color;
					vct_pixelUV3.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV3.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV3.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV3.x,
					             vct_pixelUV3.y,
					             vct_pixelUV3.z, 
                                 m_rayRight);
					if (vct_pixelUV3 != Vector3.zero)
					{
						vct_pixelUV3 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV3 != Vector3.zero)
				{
					vct_pixelUV3 = Vector3.zero;	
				}	
			}
		}
		//left
		if(Physics.Raycast(transform.position,-(transform.right),out m_rayLeft,m_fltRayDist,gravityRays))
		{
			// Left ray along -transform.right, using vct_pixelUV4.
			if(m_rayLeft.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayLeft.transform.renderer.material.color;
					vct_pixelUV4.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV4.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV4.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV4.x,
					             vct_pixelUV4.y,
					             vct_pixelUV4.z, 
                                 m_rayLeft);
					if (vct_pixelUV4 != Vector3.zero)
					{
						vct_pixelUV4 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV4 != Vector3.zero)
				{
					vct_pixelUV4 = Vector3.zero;	
				}	
			}
		}
		//UP
		if(Physics.Raycast(transform.position,transform.up,out m_rayUp,m_fltRayDist,gravityRays))
		{
			// Up ray along transform.up, into m_rayUp and vct_pixelUV5.
			if(m_rayUp.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayUp.transform.renderer.material.color;
					vct_pixelUV5.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV5.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV5.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV5.x,
					             vct_pixelUV5.y,
					             vct_pixelUV5.z, 
                                 m_rayUp);
					if (vct_pixelUV5 != Vector3.zero)
					{
						vct_pixelUV5 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV5 != Vector3.zero)
				{
					vct_pixelUV5 = Vector3.zero;	
				}	
			}
		}
		//DOWN
		if(Physics.Raycast(transform.position,-(transform.up),out m_rayDwn,m_fltRayDist,gravityRays))
		{
			// Down ray along -transform.up, into m_rayDwn and vct_pixelUV6.
			if(m_rayDwn.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayDwn.transform.renderer.material.color;
					vct_pixelUV6.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV6.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV6.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV6.x,
					             vct_pixelUV6.y,
					             vct_pixelUV6.z, 
                                 m_rayDwn);
					if (vct_pixelUV6 != Vector3.zero)
					{
						vct_pixelUV6 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV6 != Vector3.zero)
				{
					vct_pixelUV6 = Vector3.zero;	
				}	
			}
		}
		//forwardRight
		if(Physics.Raycast(transform.position,(transform.forward + transform.right),out m_rayFrntRight,m_fltRayDist,gravityRays))
		{
			// Forward-right diagonal, forward plus right with no vertical part, into
			// m_rayFrntRight and vct_pixelUV7.
			if(m_rayFrntRight.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayFrntRight.transform.renderer.material.color;
					vct_pixelUV7.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV7.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV7.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV7.x,
					             vct_pixelUV7.y,
					             vct_pixelUV7.z, 
                                 m_rayFrntRight);
					if (vct_pixelUV7 != Vector3.zero)
					{
						vct_pixelUV7 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV7 != Vector3.zero)
				{
					vct_pixelUV7 = Vector3.zero;	
				}	
			}
		}
		
		//forwardLeft
		if(Physics.Raycast(transform.position,((transform.forward) + (-transform.right)),out m_rayFrntLeft,m_fltRayDist,gravityRays))
		{
			// Forward-left diagonal, forward minus right, using vct_pixelUV8.
			if(m_rayFrntLeft.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayFrntLeft.transform.renderer.material.color;
					vct_pixelUV8.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV8.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV8.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV8.x,
					             vct_pixelUV8.y,
					             vct_pixelUV8.z, 
                                 m_rayFrntLeft);
					if (vct_pixelUV8 != Vector3.zero)
					{
						vct_pixelUV8 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV8 != Vector3.zero)
				{
					vct_pixelUV8 = Vector3.zero;	
				}	
			}
		}
		//Back Right
		if(Physics.Raycast(transform.position,(-transform.forward) + (transform.right),out m_rayBkRight,m_fltRayDist,gravityRays))
		{
			// Back-right diagonal, minus forward plus right, using vct_pixelUV9.
			if(m_rayBkRight.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayBkRight.transform.renderer.material.color;
					vct_pixelUV9.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV9.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV9.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV9.x,
					             vct_pixelUV9.y,
					             vct_pixelUV9.z, 
                                 m_rayBkRight);
					if (vct_pixelUV9 != Vector3.zero)
					{
						vct_pixelUV9 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV9 != Vector3.zero)
				{
					vct_pixelUV9 = Vector3.zero;	
				}	
			}
		}
		
		//Back Left
		if(Physics.Raycast(transform.position,(-transform.forward) + (-transform.right),out m_rayBkLeft,m_fltRayDist,gravityRays))
		{
			// Back-left diagonal, the last of the four flat diagonals, using vct_pixelUV10.
			if(m_rayBkLeft.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayBkLeft.transform.renderer.material.color;
					vct_pixelUV10.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV10.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV10.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV10.x,
					             vct_pixelUV10.y,
					             vct_pixelUV10.z, 
                                 m_rayBkLeft);
					if (vct_pixelUV10 != Vector3.zero)
					{
						vct_pixelUV10 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV10 != Vector3.zero)
				{
					vct_pixelUV10 = Vector3.zero;	
				}	
			}
		}
		//for each dimension we're doing a triple ray because I see no other quick way of doing this
		//forwardRightUp
		if(Physics.Raycast(transform.position,transform.forward + transform.right + transform.up , out m_rayFrntRightUp,m_fltRayDist,gravityRays))
		{
			// First of eight corner rays, each summing forward or back, right or left, and up or
			// down; apart from the four flat diagonals, no ray mixes just two of these axes.
			if(m_rayFrntRightUp.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayFrntRightUp.transform.renderer.material.color;
					vct_pixelUV11.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV11.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV11.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV11.x,
					             vct_pixelUV11.y,
					             vct_pixelUV11.z, 
                                 m_rayFrntRightUp);
					if (vct_pixelUV11 != Vector3.zero)
					{
						vct_pixelUV11 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV11 != Vector3.zero)
				{
					vct_pixelUV11 = Vector3.zero;	
				}	
			}
		}
		//forwardLeftUp
		if(Physics.Raycast(transform.position,transform.forward + (-transform.right) + transform.up ,out m_rayFrntLeftUp,m_fltRayDist,gravityRays))
		{
			// Forward, left and up corner, using vct_pixelUV12.
			if(m_rayFrntLeftUp.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayFrntLeftUp.transform.renderer.material.color;
					vct_pixelUV12.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV12.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV12.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV12.x,
					             vct_pixelUV12.y,
					             vct_pixelUV12.z, 
                                 m_rayFrntLeftUp);
					if (vct_pixelUV12 != Vector3.zero)
					{
						vct_pixelUV12 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV12 != Vector3.zero)
				{
					vct_pixelUV12 = Vector3.zero;	
				}	
			}
		}
		
		//forwardRightDown
		if(Physics.Raycast(transform.position,transform.forward + (transform.right) + (-transform.up),out m_rayFrntRightDwn,m_fltRayDist,gravityRays))
		{
			// Forward, right and down corner, using vct_pixelUV13.
			if(m_rayFrntRightDwn.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayFrntRightDwn.transform.renderer.material.color;
					vct_pixelUV13.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV13.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV13.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV13.x,
					             vct_pixelUV13.y,
					             vct_pixelUV13.z, 
                                 m_rayFrntRightDwn);
					if (vct_pixelUV13 != Vector3.zero)
					{
						vct_pixelUV13 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV13 != Vector3.zero)
				{
					vct_pixelUV13 = Vector3.zero;	
				}	
			}
		}
		
		//forwardLeftDown
		if(Physics.Raycast(transform.position,(transform.forward) + (-transform.right) + (-transform.up),out m_rayFrntLeftDwn,m_fltRayDist,gravityRays))
		{
			// Forward, left and down corner, using vct_pixelUV14.
			if(m_rayFrntLeftDwn.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_rayFrntLeftDwn.transform.renderer.material.color;
					vct_pixelUV14.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV14.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV14.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV14.x,
					             vct_pixelUV14.y,
					             vct_pixelUV14.z, 
                                 m_rayFrntLeftDwn);
					if (vct_pixelUV14 != Vector3.zero)
					{
						vct_pixelUV14 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV14 != Vector3.zero)
				{
					vct_pixelUV14 = Vector3.zero;	
				}	
			}
		}
		
		
		//backRightUp
		if(Physics.Raycast(transform.position,-transform.forward + transform.right + transform.up,out m_bkRightUp,m_fltRayDist,gravityRays))
		{
			// Back, right and up corner, using m_bkRightUp and vct_pixelUV15.
			if(m_bkRightUp.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_bkRightUp.transform.renderer.material.color;
					vct_pixelUV15.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV15.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV15.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV15.x,
					             vct_pixelUV15.y,
					             vct_pixelUV15.z,  
                                 m_bkRightUp);
					if (vct_pixelUV15 != Vector3.zero)
					{
						vct_pixelUV15 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV15 != Vector3.zero)
				{
					vct_pixelUV15 = Vector3.zero;	
				}	
			}
		}
		//backLeftUp
		if(Physics.Raycast(transform.position,-transform.forward + (-transform.right) + transform.up,out m_bkLeftUp,m_fltRayDist,gravityRays))
		{
			// Back, left and up corner, using vct_pixelUV16.
			if(m_bkLeftUp.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_bkLeftUp.transform.renderer.material.color;
					vct_pixelUV16.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV16.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV16.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV16.x,
					             vct_pixelUV16.y,
					             vct_pixelUV16.z, 
                                 m_bkLeftUp);
					if (vct_pixelUV16 != Vector3.zero)
					{
						vct_pixelUV16 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV16 != Vector3.zero)
				{
					vct_pixelUV16 = Vector3.zero;	
				}	
			}
		}
		
		//backRightDown
		if(Physics.Raycast(transform.position,(-transform.forward) + (transform.right) + (-transform.up),out m_bkRightDwn,m_fltRayDist,gravityRays))
		{
			// Back, right and down corner, using vct_pixelUV17.
			if(m_bkRightDwn.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_bkRightDwn.transform.renderer.material.color;
					vct_pixelUV17.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV17.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV17.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV17.x,
					             vct_pixelUV17.y,
					             vct_pixelUV17.z, 
                                 m_bkRightDwn);
					if (vct_pixelUV17 != Vector3.zero)
					{
						vct_pixelUV17 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				if (vct_pixelUV17 != Vector3.zero)
				{
					vct_pixelUV17 = Vector3.zero;	
				}	
			}
		}
		
		//backLeftDown
		if(Physics.Raycast(transform.position,(-transform.forward) + (-transform.right) + (-transform.up),out m_bkLeftDwn,m_fltRayDist,gravityRays))
		{
			// Back, left and down corner, the last cast of the step, using vct_pixelUV18.
			if(m_bkLeftDwn.transform.tag == "GravityTrigger")
			{
				try
				{
					Color rayValue = m_bkLeftDwn.transform.renderer.material.color;
					vct_pixelUV18.x = Mathf.RoundToInt(rayValue.r * 255);
					vct_pixelUV18.y = Mathf.RoundToInt(rayValue.g * 255);
					vct_pixelUV18.z = Mathf.RoundToInt(rayValue.b * 255);
				
					DetectPixels(vct_pixelUV18.x,
					             vct_pixelUV18.y,
					             vct_pixelUV18.z, 
                                 m_bkLeftDwn);
					if (vct_pixelUV18 != Vector3.zero)
					{
						vct_pixelUV18 = Vector3.zero;
					}
				}
				catch
				{
					
				}
			}
			else
			{
				// Clearing on an untagged hit keeps this ray's colour from carrying into a later
				// step.
				if (vct_pixelUV18 != Vector3.zero)
				{
					vct_pixelUV18 = Vector3.zero;	
				}	
			}
		}
		
	}
	/// <summary>
	/// Does nothing unless the rounded colour equals one of the six Vals vectors exactly; which one
	/// matched is not passed on, because the new direction comes from the hit object's GravChanger,
	/// not from the colour. With vct_upVals at (0, 255, 0), a colour (0, 1, 0) becomes (0, 255, 0)
	/// and switches gravity, while (0, 0.99, 0) becomes (0, 252, 0) and does not.
	/// </summary>
	void DetectPixels(float r, float g, float b,RaycastHit rayHit)
	{
		// && binds tighter than ||, so each line is one complete three-channel test.
		if(r == vct_upVals.x && g == vct_upVals.y && b == vct_upVals.z  ||
		   r == vct_dwnVals.x && g == vct_dwnVals.y && b == vct_dwnVals.z ||
		   r == vct_leftVals.x && g == vct_leftVals.y && b == vct_leftVals.z||
		   r == vct_rightVals.x && g == vct_rightVals.y && b == vct_rightVals.z ||
		   r == vct_fwrdVals.x && g == vct_fwrdVals.y && b == vct_fwrdVals.z ||
		   r == vct_bkwrdVals.x && g == vct_bkwrdVals.y && b == vct_bkwrdVals.z )
	   	{
				SwitchGravity(rayHit);
	   	}
	}
	//calling this in the detect pixels function since it's at that point that we detect and want to change the gravity to whatever it should be
	//basically this wraps the change gravity thing
	void SwitchGravity(RaycastHit ray)
	{
		// GravChanger comes from the object the ray hit, while Gravity and IgnoringScript come
		// from this object; only gravScript is null-checked, so a missing GravChanger or
		// IgnoringScript throws when used and CastAllRays swallows it.
		GravChanger gravChange = ray.transform.GetComponent<GravChanger>();
		Gravity gravScript = GetComponent<Gravity>();
		IgnoringScript ignoreThis = GetComponent<IgnoringScript>();
		if(gravScript != null)
		{
			// blnIsNew is only read here; while it is true the switch is skipped, so it decides
			// whether repeated hits in one step or later steps have any effect.
			if(!gravScript.blnIsNew)
			{
			// Direction change runs first, then ResetGravity with the trigger's desired velocity,
			// then the trigger's physicalMesh goes to IgnoreNewObject; both direction vectors are
			// the ones GravChanger.Start built from its enums.
			gravScript.ChangeGravity(gravChange.vctNewGravityDirection,gravChange.vctNewForwardDirection);
			gravScript.ResetGravity(gravChange.vctDesiredVelocity);	
			ignoreThis.IgnoreNewObject(gravChange.physicalMesh);
			}

		}
	}
}
