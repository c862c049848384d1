using UnityEngine;

public class FlashingLight : MonoBehaviour {
	private Light flashingLight;
	public float duration = 1.0F;
	public float speed = 20;
	public int Max = 6;
	public int Min = 1;
	// Use this for initialization
	void Start () {
		
		flashingLight = GetComponent<Light>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Intensity runs from 0 to Max and back. With speed 20 and Max 6, each half-cycle takes
		// 0.3 seconds.
		flashingLight.intensity = Mathf.PingPong(Time.time*speed, Max);
		
	}
}
