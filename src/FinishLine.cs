/*
 * Shows the end-of-race screen for the locally owned player once it enters a trigger tagged
 * FinishLine. Crossing freezes the player's Movement, copies its score and fetches the
 * NetworkManager, after which OnGUI draws a score board and a two-item menu. Mouse users click the
 * buttons. Controller users flick the left stick, which switches intCurrentScore between 0 (Main
 * Menu) and 1 (Quit) in InputDetection, and confirm with Action1 in XboxMenuOptions; Update runs
 * both every frame.
 */
using UnityEngine;
using InControl;

public class FinishLine : MonoBehaviour {

    bool crossedFinishline = false;
	int score = 0;

    public Texture2D Border;
    public Texture2D Holder;
    public Texture2D TVScreen;

    public GUISkin skin;
    public bool m_usingController;
    public GUIStyle StartBtn;
    public int intCurrentScore;
    public bool dontMoveActive = false;

    GameObject wWiseGlobal;
    NetworkManager nm;

    public string[] playerScores;

    void OnStart()
    {
        nm = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
    }
	
	void Start ()
    {
        wWiseGlobal = GameObject.Find("WwiseGlobal");
        DetectController();
	}

    void DetectController()
    {
        InputDevice device = InputManager.ActiveDevice;

        // An active device with any name other than NullInputDevice counts as a controller and
        // hides the cursor; this check runs only once, from Start.
        if (device.Name != "NullInputDevice")
        {
            m_usingController = true;
            Screen.showCursor = false;
        }
        else
        {
            m_usingController = false;
        }
    }

    void Update()
    {
        InputDetection();
        XboxMenuOptions();
    }

    void OnGUI()
    {
        // Font sizes scale with screen width using integer arithmetic: at 1280 pixels wide, 25 *
        // 1280 / 1920 gives 16 for labels, and 20 * 1280 / 1920 gives 13 for buttons.
        skin.label.fontSize = (int)(25 * (Screen.width) / 1920);
        skin.button.fontSize = (int)(20 * (Screen.width) / 1920);
        GUI.skin = skin;
        if (crossedFinishline == true)
        {
            if (networkView.isMine)
            {
                if (crossedFinishline == true)
                {

                    // Holder and TVScreen are drawn first and Border last, so the frame sits on
                    // top of the group's labels and buttons.
                    GUI.DrawTexture(new Rect(Screen.width * 0.32f, 0, (Screen.width / 2.25f), (Screen.height / 2.25f)), Holder);

                    GUI.DrawTexture(new Rect(Screen.width * 0.32f, 0, (Screen.width / 2.25f), (Screen.height / 2.0f)), TVScreen);

                    // Rects inside this group are measured from the group's top-left corner, not
                    // from the screen's.
                    GUI.BeginGroup(new Rect(Screen.width * 0.34f, Screen.height * 0.1f, Screen.width / 2.55f, Screen.height / 3.0f));
                    // score was copied from PlayerManager when the line was crossed, so it does
                    // not change while the screen is shown.
                    GUI.Label(new Rect(Screen.width * 0.14f, Screen.height * 0.095f, Screen.width / 10f, Screen.height / 30f), "Your Score: " + score.ToString());
                    // Each player count check guards its playerList index, so at most four rows
                    // appear; with two players, only rows 1 and 2 are drawn.
                    if (nm.intAmountOfPlayers > 0)
                        GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.14f, Screen.width / 10f, Screen.height / 30f), "Player 1: " + nm.playerList[0].intPlayerScore);
                    if (nm.intAmountOfPlayers > 1)
                        GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.18f, Screen.width / 10f, Screen.height / 30f), "Player 2: " + nm.playerList[1].intPlayerScore);
                    if (nm.intAmountOfPlayers > 2)
                        GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.22f, Screen.width / 10f, Screen.height / 30f), "Player 3: " + nm.playerList[2].intPlayerScore);
                    if (nm.intAmountOfPlayers > 3)
                        GUI.Label(new Rect(Screen.width * 0.08f, Screen.height * 0.26f, Screen.width / 10f, Screen.height / 30f), "Player 4: " + nm.playerList[3].intPlayerScore);

                    // With a controller, the selected item uses the skin's active style as its
                    // normal look and the other item uses the hover style, which shows what
                    // Action1 will trigger.
                    if (intCurrentScore == 0 && m_usingController)
                    {
                        GUI.skin.button.normal = skin.button.active;
                        GUI.skin.font = skin.font;
                    }
                    else if (intCurrentScore != 0 && m_usingController)
                    {
                        GUI.skin.button.normal = skin.button.hover;
                        GUI.skin.font = skin.font;
                    }
                    if (m_usingController == false)
                    {
                        // Mouse users get the StartBtn style, while controller users get the
                        // skin's button style as adjusted above.
                        if (GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.14f, Screen.width / 10f, Screen.height / 15f), "Main Menu", StartBtn))
                        {
                            // Leaving disconnects from the network and sets the Wwise MUSIC switch
                            // to MENU on WwiseGlobal before the main menu scene loads.
                            Network.Disconnect();
                            AkSoundEngine.SetSwitch("MUSIC", "MENU", wWiseGlobal);
                            Application.LoadLevel("MainMenu");
                        }
                    }
                    else
                    {
                        if (m_usingController == true && GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.14f, Screen.width / 10f, Screen.height / 15f), "Main Menu"))
                        {
                            Network.Disconnect();
                            AkSoundEngine.SetSwitch("MUSIC", "MENU", wWiseGlobal);
                            Application.LoadLevel("MainMenu");
                        }
                    }


                    if (intCurrentScore == 1 && m_usingController)
                    {
                        GUI.skin.button.normal = skin.button.active;
                        GUI.skin.font = skin.font;
                    }
                    else if (intCurrentScore != 1 && m_usingController)
                    {
                        GUI.skin.button.normal = skin.button.hover;
                        GUI.skin.font = skin.font;
                    }
                    if (m_usingController == false)
                    {
                        if (GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.22f, Screen.width / 10f, Screen.height / 15f), "Quit", StartBtn))
                        {
                            Application.Quit();
                        }
                    }
                    else
                    {
                        if (m_usingController == true && GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.22f, Screen.width / 10f, Screen.height / 15f), "Quit"))
                        {
                            Application.Quit();
                        }
                    }
                    GUI.EndGroup();
                    GUI.DrawTexture(new Rect(Screen.width * 0.32f, 0, (Screen.width / 2.25f), (Screen.height / 2.0f)), Border);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
		if (other.tag == "FinishLine")
        {
            if (networkView.isMine)
            {
                // nm is looked up here, before crossedFinishline is set, so OnGUI never reads it
                // before it has been assigned.
                nm = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
                crossedFinishline = true;
                score = gameObject.GetComponent<PlayerManager>().intScore;
                if (crossedFinishline == true)
                    GetComponent<Movement>().enumCurrentState = Movement.enumPlayerStates.frozen;
            }
        }
    }

    void InputDetection()
    {
        InputDevice device = InputManager.ActiveDevice;

        // dontMoveActive latches after each menu step and clears only when both stick axes are
        // back inside the ±0.19 dead zone, so holding the stick moves the selection just once.
        if ((device.LeftStickX > -0.19f && device.LeftStickX < 0.19f) && (device.LeftStickY > -0.19f && device.LeftStickY < 0.19f)
            && dontMoveActive == true)
            dontMoveActive = false;

        // Up and down do the same thing because there are only two items, so each flick toggles 0
        // and 1. For example, Y 0.6 with X 0.05 moves from Main Menu to Quit, while Y -0.6 with X
        // 0.3 does nothing because X is outside the dead zone.
        if (device.LeftStickY > 0.19f && (device.LeftStickX > -0.19f && device.LeftStickX < 0.19f) && dontMoveActive == false)
        {
            dontMoveActive = true;
            switch (intCurrentScore)
            {
                case 0:
                    intCurrentScore += 1;
                    break;
                
                case 1:
                    intCurrentScore -= 1;
                    break;
            }
        }

        if (device.LeftStickY < -0.19f && (device.LeftStickX > -0.19f && device.LeftStickX < 0.19f) && dontMoveActive == false)
        {
            dontMoveActive = true;
            switch (intCurrentScore)
            {
                case 0:
                    intCurrentScore += 1;
                    break;

                case 1:
                    intCurrentScore -= 1;
                    break;
            }
        }
    }

    void XboxMenuOptions()
    {
        InputDevice device = InputManager.ActiveDevice;

        // Action1 only works after crossing, and it carries out the highlighted item with the same
        // steps as the matching button.
        if (crossedFinishline == true && device.Action1.WasPressed)
        {
            switch (intCurrentScore)
            {
                case 0:
                    Network.Disconnect();
                    AkSoundEngine.SetSwitch("MUSIC", "MENU", wWiseGlobal);
                    Application.LoadLevel("MainMenu");
                    break;

                case 1:
                    Application.Quit();
                    break;
            }
        }
    }
}
