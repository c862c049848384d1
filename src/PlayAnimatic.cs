/*
 * Plays the assigned movie on this object's GUITexture. When the movie stops, or on a click,
 * Escape, Return or controller Action1, it sets menu music and loads MainMenu.
 */
using UnityEngine;

using InControl;

public class PlayAnimatic : MonoBehaviour {
	private GUITexture videoGUItex;
	public MovieTexture mTex;

	private GameObject wWiseGlobal;
	// Use this for initialization
	void Awake () {
		videoGUItex = GetComponent<GUITexture> ();
		videoGUItex.pixelInset = new Rect (Screen.width / 2, Screen.height / -2, Screen.width / 25, Screen.height / 25);
		// This is cached so that both exit paths set the switch on the global sound object.
		wWiseGlobal = GameObject.Find ("WwiseGlobal");
	}

	void Start()
	{
		videoGUItex.texture = mTex;

		mTex.Play ();
	}
	// Update is called once per frame
	void Update () {
		if(!mTex.isPlaying)
		{
			AkSoundEngine.SetSwitch ("MUSIC", "MENU", wWiseGlobal);
			Application.LoadLevel("MainMenu");
		}
		else
		{
			var inputDevice = InputManager.ActiveDevice;
			if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || inputDevice.Action1)
			{
				AkSoundEngine.SetSwitch ("MUSIC", "MENU", wWiseGlobal);
				Application.LoadLevel("MainMenu");
			}
		}
	}
}
