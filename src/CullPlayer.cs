/*
 * Makes this camera render every layer except its parent's.
 */
using UnityEngine;

public class CullPlayer : MonoBehaviour 
{
	public LayerMask visibleParts;

	public void CullThisPlayer ()
	{
		print ("i work?");
		visibleParts = ~(1 << transform.parent.gameObject.layer);
		camera.cullingMask = visibleParts;
	}
}
