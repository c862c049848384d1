/*
 * Draws a score bar across the bottom quarter of the screen with one slot per connected player, up
 * to four, using the NetworkManager found by tag at Start. Each OnGUI pass rebuilds a font style
 * scaled to screen width. Then, for each slot index below intAmountOfPlayers, it draws a
 * background, the player's character portrait, a coloured ring and the player's score. Slots are
 * laid out at fixed steps of eighths of the screen width from left to right.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
	
	public Texture2D t2dAgent;
	public Texture2D t2dReporter;
	public Texture2D t2dAlien;
	public Texture2D t2dBountyHunter;
	public Texture2D t2dTomDowd;
	public Texture2D t2dRedRing;
	public Texture2D t2dYellowRing;
	public Texture2D t2dPurpleRing;
	public Texture2D t2dGreenRing;

	public Texture2D t2dRedRingFinished;
	public Texture2D t2dYellowRingFinished;
	public Texture2D t2dPurpleRingFinished;
	public Texture2D t2dGreenRingFinished;

	public Texture2D t2dRingBackground;


	private GameObject MainPlayer;
	public Font myFont;
	private NetworkManager netManager;
	
	/// <summary>
	/// Public, yet overwritten in every OnGUI call from the current screen size, so values set
	/// elsewhere do not persist.
	/// </summary>
	public float hudWidth;
	public float hudHeight;
	
	private void Awake()
	{
		MainPlayer = this.gameObject;
	}
	
	// Use this for initialization
	private void Start()
	{
		// Needs an object tagged NetworkManager to exist when Start runs; FindGameObjectWithTag
		// returns null otherwise and the GetComponent call throws.
		netManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
	}
	
	private void OnGUI()
	{
		// If the tagged object has no NetworkManager component, GetComponent leaves netManager
		// null and nothing is drawn.
		if (netManager != null)
		{
			GUIStyle Style = new GUIStyle();
			Style.font = myFont;
			// Scales a 35-pixel size against a 1920-wide reference in integer arithmetic; at 1280
			// wide, 35 * 1280 / 1920 = 23.33 truncates to 23, and screens under 55 pixels wide get
			// size 0.
			Style.fontSize = (int)(35 * Screen.width / 1920);
			Style.normal.textColor = Color.white;
			Style.alignment = TextAnchor.UpperLeft;
			
			GUIStyle tipStyle = new GUIStyle();
			tipStyle.font = myFont;
			tipStyle.fontSize = (int)(25 * Screen.width / 1920);
			tipStyle.normal.textColor = Color.white;
			tipStyle.alignment = TextAnchor.UpperLeft;
			
			hudWidth = Screen.width;
			// Integer division happens before the conversion to float; 1080 gives 270, and 1081
			// also gives 270.
			hudHeight = Screen.height / 4;
				
			// All slot rects below are relative to this band, whose top edge sits one quarter of
			// the screen height above the bottom.
			GUI.BeginGroup(new Rect(0, Screen.height - hudHeight, hudWidth, hudHeight));
			
			// Each guard also protects the playerList index used in its block, so playerList must
			// hold at least intAmountOfPlayers entries.
			if (netManager.intAmountOfPlayers > 0)
			{
				// Slot 0 starts 50 pixels in; every slot is hudWidth / 8 + 80 wide and hudHeight /
				// 1.75 + 75 tall, so at 1920x1080 it is 320 by about 229 pixels. Later draws cover
				// earlier ones, in the order background, portrait, ring.
				GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dRingBackground);
				
				// The two Agent checks are split by the static NetworkManager.blnSpecialAgent
				// flag, so exactly one Agent texture is drawn; a character matching none of the
				// five checks leaves only the background and ring.
				if (netManager.playerList[0].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && !NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAgent);
				}
				if (netManager.playerList[0].colCurrentCharacter == PlayersConnectedList.colCharacter.Reporter)
				{
					GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dReporter);
				}
				if (netManager.playerList[0].colCurrentCharacter == PlayersConnectedList.colCharacter.Alien)
				{
					GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAlien);
				}
				if (netManager.playerList[0].colCurrentCharacter == PlayersConnectedList.colCharacter.BountyHunter)
				{
					GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dBountyHunter);
				}
				if (netManager.playerList[0].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dTomDowd);
				}
				
				// Ring colour identifies the slot, not the character: purple, yellow, green and
				// red for slots 0 to 3.
				GUI.DrawTexture(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dPurpleRing);
				
				// Nested group so the score rect is measured from the slot's own corner.
				GUI.BeginGroup(new Rect(50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75));
				// Right-aligns the score box inside the slot: at 1920 wide, x = 320 - (60 + 10) =
				// 250 with width 74, so its last 4 pixels fall outside the slot and are clipped by
				// the group.
				GUI.Label(new Rect(hudWidth / 8 + 80 - (hudWidth / 32 + 10), 25, hudWidth / 32 + 14, hudHeight / 2 + 14), netManager.playerList[0].intPlayerScore.ToString(), Style);
				GUI.EndGroup();
			}
			
			//---------------------------------------------------------------------------------------------
			if (netManager.intAmountOfPlayers > 1)
			{
				// Slots step by two eighths of the width: x = 50, 530, 1010 and 1490 at 1920 wide,
				// each 320 pixels wide with a 160-pixel gap between them.
				GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dRingBackground);
				
				if (netManager.playerList[1].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && !NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAgent);
				}
				if (netManager.playerList[1].colCurrentCharacter == PlayersConnectedList.colCharacter.Reporter)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dReporter);
				}
				if (netManager.playerList[1].colCurrentCharacter == PlayersConnectedList.colCharacter.Alien)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAlien);
				}
				if (netManager.playerList[1].colCurrentCharacter == PlayersConnectedList.colCharacter.BountyHunter)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dBountyHunter);
				}
				if (netManager.playerList[1].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dTomDowd);
				}
				
				GUI.DrawTexture(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dYellowRing);
				
				GUI.BeginGroup(new Rect(hudWidth / 8 * 2 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75));
				GUI.Label(new Rect(hudWidth / 8 + 80 - (hudWidth / 32 + 10), 25, hudWidth / 32 + 14, hudHeight / 2 + 14), netManager.playerList[1].intPlayerScore.ToString(), Style);
				GUI.EndGroup();
			}
			
			//---------------------------------------------------------------------------------------------
			if (netManager.intAmountOfPlayers > 2)
			{
				GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dRingBackground);
				
				if (netManager.playerList[2].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && !NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAgent);
				}
				if (netManager.playerList[2].colCurrentCharacter == PlayersConnectedList.colCharacter.Reporter)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dReporter);
				}
				if (netManager.playerList[2].colCurrentCharacter == PlayersConnectedList.colCharacter.Alien)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAlien);
				}
				if (netManager.playerList[2].colCurrentCharacter == PlayersConnectedList.colCharacter.BountyHunter)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dBountyHunter);
				}
				if (netManager.playerList[2].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dTomDowd);
				}
				
				GUI.DrawTexture(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dGreenRing);
				
				GUI.BeginGroup(new Rect(hudWidth / 8 * 4 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75));
				GUI.Label(new Rect(hudWidth / 8 + 80 - (hudWidth / 32 + 10), 25, hudWidth / 32 + 14, hudHeight / 2 + 14), netManager.playerList[2].intPlayerScore.ToString(), Style);
				GUI.EndGroup();
			}
			
			//---------------------------------------------------------------------------------------------
			if (netManager.intAmountOfPlayers > 3)
			{
				
				GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dRingBackground);
				
				if (netManager.playerList[3].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && !NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAgent);
				}
				if (netManager.playerList[3].colCurrentCharacter == PlayersConnectedList.colCharacter.Reporter)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dReporter);
				}
				if (netManager.playerList[3].colCurrentCharacter == PlayersConnectedList.colCharacter.Alien)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dAlien);
				}
				if (netManager.playerList[3].colCurrentCharacter == PlayersConnectedList.colCharacter.BountyHunter)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dBountyHunter);
				}
				if (netManager.playerList[3].colCurrentCharacter == PlayersConnectedList.colCharacter.Agent && NetworkManager.blnSpecialAgent)
				{
					GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dTomDowd);
				}
				
				GUI.DrawTexture(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75), t2dRedRing);
				
				GUI.BeginGroup(new Rect(hudWidth / 8 * 6 + 50, 0, hudWidth / 8 + 80, hudHeight / 1.75f + 75));
				GUI.Label(new Rect(hudWidth / 8 + 80 - (hudWidth / 32 + 10), 25, hudWidth / 32 + 14, hudHeight / 2 + 14), netManager.playerList[3].intPlayerScore.ToString(), Style);
				GUI.EndGroup();
			}
			
			// Closes the bottom band group opened above; BeginGroup and EndGroup calls must pair
			// up.
			GUI.EndGroup();
			
		}
	}
	
}
