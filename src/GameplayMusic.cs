/*
 * Sets the Wwise "MUSIC" switch on this object from the loaded scene and two public flags. The
 * menu scene clears both flags and selects menu music, and the prototype level arms the race
 * start. Update posts the animatic music once and switches to the race loop once per start.
 * FixedUpdate selects nexus music while hasWon is set, which NexusMusic raises.
 */
using UnityEngine;


public class GameplayMusic : MonoBehaviour {

	public bool gameStarted;
	private bool gameStartedOneShot;
	public bool hasWon;

	float musicVolume;
	float soundVolume;

	bool animationSound;

	// Update is called once per frame
	void Update () {

		if (Application.loadedLevelName == "MainMenu") {

			//Get the current music and sound volume from the options drop down.
			musicVolume = GameObject.Find ("MainMenu").GetComponent<MenuManager>().MusicValue;
			soundVolume = GameObject.Find ("MainMenu").GetComponent<MenuManager>().SoundValue;

		}
	
		if (Application.loadedLevelName == "Animatic") {
			if (animationSound == false) {
				AkSoundEngine.SetSwitch ("MUSIC", "ANIMATION", gameObject);
				AkSoundEngine.PostEvent ("PLAY_MUSIC_SWITCH", gameObject);

				animationSound = true;
			}
		}

		if (gameStarted == true) {
			// This one-shot keeps the switch from being reset every frame. It is cleared on level
			// load, so each new race start sets it again.
			if (gameStartedOneShot == false) {
				gameStartedOneShot = true;

				AkSoundEngine.SetSwitch ("MUSIC", "RACELOOP", gameObject);
			}
		}
	}

	void OnLevelWasLoaded(int level)
	{
		if(Application.loadedLevelName == "MainMenu")
		{
			gameStarted = false;
			hasWon = false;
			AkSoundEngine.SetSwitch ("MUSIC", "MENU", gameObject);
		}
		if(Application.loadedLevelName == "MERFSOE_Prototype_Level")
		{
			gameStarted = true;
			gameStartedOneShot = false;
		}
	}

	void FixedUpdate () {
		// This repeats every physics step until the MainMenu load clears hasWon.
		if (hasWon == true) {
			AkSoundEngine.SetSwitch ("MUSIC", "NEXUS", gameObject);
		}
	}

}
