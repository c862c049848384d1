/*
 * Toggles the target forever: wait the off time, activate, wait the on time, deactivate, each
 * coroutine starting the other.
 */
using UnityEngine;
using System.Collections;

public class ObjectOnOff : MonoBehaviour {

	public GameObject goObject;
	public float fltTimeToStayOn = 8.0f;
	public float fltTimeToStayOff = 6.0f;
	// Use this for initialization
	void Awake () {
		StartCoroutine(TimerTurnOn());
	}
    
	IEnumerator TimerTurnOn()
	{
		// The first switch comes only after the off time.
		yield return new WaitForSeconds(fltTimeToStayOff);
		goObject.SetActive(true);
		StartCoroutine(TimerTurnOff());
	}

	IEnumerator TimerTurnOff()
	{
		yield return new WaitForSeconds(fltTimeToStayOn);
		goObject.SetActive(false);
		StartCoroutine(TimerTurnOn());
	}
}
