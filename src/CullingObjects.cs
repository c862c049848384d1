/*
 * Holds a camera reference and a player object list set in the Inspector, with no behavior of its
 * own.
 */
using UnityEngine;
using System.Collections.Generic;

public class CullingObjects : MonoBehaviour {

	public GameObject myCamera;
	public List<GameObject> playerObjects = new List<GameObject>();
}
