/*
 * Holds the gravity direction, forward direction, desired velocity and mesh that
 * TextureReader.SwitchGravity reads from a hit trigger; Start turns the two enum choices into unit
 * world-axis vectors.
 */
using UnityEngine;

public class GravChanger : MonoBehaviour {
	public Vector3 vctNewGravityDirection;
	public Vector3 vctNewForwardDirection;
	/// <summary>
	/// Not set by this class; SwitchGravity passes it unchanged to Gravity.ResetGravity.
	/// </summary>
	public Vector3 vctDesiredVelocity;
	public enum enumDirection{up,down,left,right,forward,backward}
	public enumDirection enumGravityDirection;
	public enumDirection enumForwardDirection;
	public Transform physicalMesh;


	void Start()
	{
		// For every named enum value Start overwrites the vector, so values typed into the
		// inspector for it are replaced; for example backward gives (0, 0, -1).
		switch(enumGravityDirection)
		{
		default: break;
		case enumDirection.up: vctNewGravityDirection = Vector3.up;break;
		case enumDirection.down: vctNewGravityDirection = Vector3.down;break;
		case enumDirection.left: vctNewGravityDirection = Vector3.left;break;
		case enumDirection.right: vctNewGravityDirection = Vector3.right;break;
		case enumDirection.forward: vctNewGravityDirection = Vector3.forward;break;
		case enumDirection.backward: vctNewGravityDirection = Vector3.back;break;
		}
		switch(enumForwardDirection)
		{
		default: break;
		case enumDirection.up: vctNewForwardDirection = Vector3.up;break;
		case enumDirection.down: vctNewForwardDirection = Vector3.down;break;
		case enumDirection.left: vctNewForwardDirection = Vector3.left;break;
		case enumDirection.right: vctNewForwardDirection = Vector3.right;break;
		case enumDirection.forward: vctNewForwardDirection = Vector3.forward;break;
		case enumDirection.backward: vctNewForwardDirection = Vector3.back;break;
		}
	}
}
