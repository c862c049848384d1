using UnityEngine;

/// <summary>
/// Start, FixedUpdate and SetDestination have no body, so this component moves nothing.
/// </summary>
public class MovingPlatform : MonoBehaviour 
{
	// Use this for initialization
	private void Start() 
	{
	}
	
	// Update is called once per frame
	private void FixedUpdate() 
	{
	}
	
	private void SetDestination(Transform dest) 
	{
	}
}
