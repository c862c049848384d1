using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One slot per player, indexed from 0. NetworkManager.Update reads indices 0 to 3 while scores
/// load, so the list must hold at least four entries.
/// </summary>
[System.Serializable]
public class PlayersConnectedList
{
    public string strCurrentPlayer;
    /// <summary>
    /// Mirrors PlayerNetworkManager.colCharacter, and NetworkManager maps between the two by name.
    /// Undefined is never assigned there.
    /// </summary>
    public enum colCharacter
    {
        Undefined,
        Agent,
        Reporter,
        Alien,
        BountyHunter
    }

    public colCharacter colCurrentCharacter;
    public GameObject goPlayerNetworkManager;
    public int intPlayerScore;
}

/// <summary>
/// Survives scene loads. The server tracks the connection count and broadcasts it, and lobby and
/// pick state reach clients through OnSerializeNetworkView.
/// </summary>
public class NetworkManager : MonoBehaviour 
{
	/// <summary>
	/// Static so other scripts can read them without a reference.
	/// </summary>
	public static bool gblnNetworkIsOn;
    public static bool gblnGameStarted;
    public static int gintAmountOfPlayers = 0;

    public int intAmountOfPlayers;
    /// <summary>
    /// 1-based turn counter. Each pick advances it, and once it exceeds the player count the server
    /// ends picking.
    /// </summary>
    public int intCurrentPlayerPicking = 1;
    public List<PlayersConnectedList> playerList = new List<PlayersConnectedList>();
    public bool blnPickingCharacters;
    /// <summary>
    /// True means the character assignment pass in Update is still pending. Update clears it after
    /// one pass, and OnLevelWasLoaded sets it again.
    /// </summary>
    public bool blnCharactersAssigned = true;
    public bool blnHasPickedCharacters;
    public bool blnShowCharSelect;
    public bool blnAgentPicked;
    public bool blnReporterPicked;
    public bool blnAlienPicked;
    public bool blnBountyHunterPicked;
    public int intAgentID;
    public int intReporterID;
    public int intAlienID;
    public int intBountyHunterID;

    public static bool blnScreenCaptureOn;
    public static bool blnSpecialAgent;

	private int m_intLastLevelPrefix;
	private bool m_blnCheckForPlayerObjects = false;
    public static bool m_loadScore = false;
    public int intGameInSession;
    private bool blnEnableCountdown = false;
    AsyncOperation asyncGameLevel;
    void Awake()
    {   
        //Refrain from destroying on level loading
        DontDestroyOnLoad(this.gameObject);

        //flags
        gblnNetworkIsOn = true;
        m_loadScore = false;

        //amount of players will increase each time a player enters the game. This is the first index.
        gintAmountOfPlayers = intAmountOfPlayers = 1;

        StartCoroutine(UpdatePlayerList(gintAmountOfPlayers));
    }
    void Update()
    {
        //Tell all clients to update their lists if new players come in
        if (Network.isServer)
        {
            // Network.connections excludes the server itself, hence the +1. Three clients give
            // four players.
            if (gintAmountOfPlayers != Network.connections.Length+1)
            {
                intAmountOfPlayers = gintAmountOfPlayers = Network.connections.Length+1;
                // AllBuffered, so clients joining later also receive the call.
                networkView.RPC("UpdatePlayerList", RPCMode.AllBuffered, gintAmountOfPlayers);
            }

            // Example with 3 players: picks on turns 1, 2 and 3 leave the counter at 4, which ends
            // picking.
            if (intCurrentPlayerPicking > intAmountOfPlayers)
            {
                blnPickingCharacters = false;
                blnHasPickedCharacters = true;
            }
        }

        //Assign our Character classes... if we've already assigned them, then we don't need to run.
        if (blnPickingCharacters == false && blnHasPickedCharacters == true && blnCharactersAssigned == true)
        {
            // Needs playerList to have at least intAmountOfPlayers entries.
            for (int i = 0; i < intAmountOfPlayers; i++)
            {
                if (playerList[i].goPlayerNetworkManager != null)
                {
                    if (playerList[i].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().colCurrentCharacter == PlayerNetworkManager.colCharacter.Agent)
                    {
                        playerList[i].colCurrentCharacter = PlayersConnectedList.colCharacter.Agent;
                    }
                    if (playerList[i].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().colCurrentCharacter == PlayerNetworkManager.colCharacter.Reporter)
                    {
                        playerList[i].colCurrentCharacter = PlayersConnectedList.colCharacter.Reporter;
                    }
                    if (playerList[i].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().colCurrentCharacter == PlayerNetworkManager.colCharacter.Alien)
                    {
                        playerList[i].colCurrentCharacter = PlayersConnectedList.colCharacter.Alien;
                    }
                    if (playerList[i].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().colCurrentCharacter == PlayerNetworkManager.colCharacter.BountyHunter)
                    {
                        playerList[i].colCurrentCharacter = PlayersConnectedList.colCharacter.BountyHunter;
                    }
                }
            }

            blnCharactersAssigned = false;
        }
        // m_loadScore stays true once the game level is loaded, so the scores are copied every
        // frame.
        if (m_loadScore == true)
        {
            if (playerList[0].goPlayerNetworkManager != null)
            {
                playerList[0].intPlayerScore = playerList[0].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().intCurrentScore;
            }
            if (playerList[1].goPlayerNetworkManager != null)
            {
                playerList[1].intPlayerScore = playerList[1].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().intCurrentScore;
            }
            if (playerList[2].goPlayerNetworkManager != null)
            {
                playerList[2].intPlayerScore = playerList[2].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().intCurrentScore;
            }
            if (playerList[3].goPlayerNetworkManager != null)
            {
                playerList[3].intPlayerScore = playerList[3].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().intCurrentScore;
            }


        }

        // asyncGameLevel is only set by LoadGameLevel. The countdown is enabled once, when every
        // expected player object exists.
        if(blnEnableCountdown && asyncGameLevel.isDone == true)
        {
            //crashes when the game goes to the game level sometimes because gobjects go null
            //so we need to check if all the players are actually ready to be counted down.
            GameObject[] goPlayers = GameObject.FindGameObjectsWithTag("Player");
            if(goPlayers.Length == intAmountOfPlayers)
            {
                gameObject.GetComponent<Countdown>().enabled = true;
                blnEnableCountdown = false;
            }
            
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Matched by scene name, so renaming the scene means changing this line and LoadGameLevel
        // together.
        if (Application.loadedLevelName == "MERFSOE_Prototype_Level")
        {
            m_loadScore = true;
            blnCharactersAssigned = true;
            blnEnableCountdown = true;            
            gblnGameStarted  = false;
        }  
    }

    public void LoadGameLevel()
    {
        asyncGameLevel = Application.LoadLevelAsync("MERFSOE_Prototype_Level");
    }
    [RPC]
    IEnumerator UpdatePlayerList(int connections)
    {
        // The delay gives the PlayerNetworkManagerP objects time to appear before they are looked
        // up by name. GameObject.Find returns null for any that are still missing, and later null
        // checks skip those slots.
        yield return new WaitForSeconds(1.5f);
        Debug.Log("Player list updated.");
        for (int i = 0; i < connections; i++)
        {
            // Names are 1-based, so slot 0 holds PlayerNetworkManagerP1.
            playerList[i].strCurrentPlayer = "PlayerNetworkManagerP" + (i+1).ToString();
            playerList[i].goPlayerNetworkManager = GameObject.Find("PlayerNetworkManagerP" + (i+1).ToString());
        }
    }

    [RPC]
    public void UpdateCharacterList(int characterType)
    {
        if (characterType == 0)
        {
            intAgentID = intCurrentPlayerPicking;
            intCurrentPlayerPicking += 1;
            blnAgentPicked = true;
        }
        else if (characterType == 1)
        {
            intReporterID = intCurrentPlayerPicking;
            intCurrentPlayerPicking += 1;
            blnReporterPicked = true;
        }
        else if (characterType == 2)
        {
            intAlienID = intCurrentPlayerPicking;
            intCurrentPlayerPicking += 1;
            blnAlienPicked = true;
        }
        else if (characterType == 3)
        {
            intBountyHunterID = intCurrentPlayerPicking;
            intCurrentPlayerPicking += 1;
            blnBountyHunterPicked = true;
        }
    }

    public void PrepLoadLobbyScene()
    {
        // Clears buffered RPCs in groups 0 and 1 so clients joining later do not replay earlier
        // calls. The prefix goes up by one per load, for example from 3 to 4.
        Network.RemoveRPCsInGroup(0);
        Network.RemoveRPCsInGroup(1);
        networkView.RPC("LoadLobbyScene", RPCMode.AllBuffered, "lobbyScene", m_intLastLevelPrefix + 1);
    }
    public void PrepLoadGameScene()
    {               
        Network.RemoveRPCsInGroup(0);
        Network.RemoveRPCsInGroup(1);
        networkView.RPC("LoadGameScene", RPCMode.AllBuffered, "LoadingScene", m_intLastLevelPrefix + 1);   
    }

    [RPC]
    IEnumerator LoadGameScene(string level, int levelPrefix)
    {
        m_intLastLevelPrefix = levelPrefix;

        // There is no reason to send any more data over the network on the default channel,
        // because we are about to load the level, thus all those objects will get deleted anyway
        Network.SetSendingEnabled(0, false);

        // We need to stop receiving because first the level gets loaded.
        // Once the level is loaded, rpc's and other state update attached to objects in the level are allowed to fire
        Network.isMessageQueueRunning = false;

        // All network views loaded from a level will get a prefix into their NetworkViewID.
        // This will prevent old updates from clients leaking into a newly created scene
        Network.SetLevelPrefix(levelPrefix);        
        Application.LoadLevel("LoadingScene");

        // The level loads at the end of this frame; its objects are in place in the next one.
        yield return null;

        // Allow receiving data again
        Network.isMessageQueueRunning = true;

        // Now the level has been loaded and we can start sending out data to clients
        Network.SetSendingEnabled(0, true);      
    }

    [RPC]
    IEnumerator LoadLobbyScene(string level, int levelPrefix)
    {
        m_intLastLevelPrefix = levelPrefix;

        // There is no reason to send any more data over the network on the default channel,
        // because we are about to load the level, thus all those objects will get deleted anyway
        Network.SetSendingEnabled(0, false);

        // We need to stop receiving because first the level gets loaded.
        // Once the level is loaded, rpc's and other state update attached to objects in the level are allowed to fire
        Network.isMessageQueueRunning = false;

        // All network views loaded from a level will get a prefix into their NetworkViewID.
        // This will prevent old updates from clients leaking into a newly created scene
        Network.SetLevelPrefix(levelPrefix);
        Application.LoadLevel("lobbyScene");

        // The level loads at the end of this frame; its objects are in place in the next one.
        yield return null;

        // Allow receiving data again
        Network.isMessageQueueRunning = true;

        // Now the level has been loaded and we can start sending out data to clients
        Network.SetSendingEnabled(0, true);
    }

    void OnDisconnectedFromServer()
    {
        Destroy(this.gameObject);
        blnShowCharSelect = false;
        intCurrentPlayerPicking = 1;
        blnPickingCharacters = false;
        blnHasPickedCharacters = false;
        blnAgentPicked = false;
        blnReporterPicked = false;
        blnAlienPicked = false;
        blnBountyHunterPicked = false;
        intAgentID = 0;
        intReporterID = 0;
        intAlienID = 0;
        intBountyHunterID = 0;
    }

    /// <summary>
    /// Only raised on the server. An intGameInSession of 1 means a game is running, and true tells
    /// the joining player why it was dropped.
    /// </summary>
    void OnPlayerConnected(NetworkPlayer player)
    {
        // Disconnects any new player in the event of the game already being in session.
        if (intGameInSession == 1)
        {
            Network.CloseConnection(player, true);
        }
    }

    /// <summary>
    /// The read branch must take the fields in exactly the write order. Any new field goes into
    /// both branches at the same position.
    /// </summary>
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        int intAmountOfPlayersIn = 0;
        bool blnShowCharSelectIN = false;
        int intCurrentPlayerPickingIN = 1;
        bool blnPickingCharactersIN = false;
        bool blnHasPickedCharactersIN = false;
        bool blnAgentPickedIN = false;
        bool blnReporterPickedIN = false;
        bool blnAlienPickedIN = false;
        bool blnBountyHunterPickedIN = false;
        int intAgentIDIN = 0;
        int intReporterIDIN = 0;
        int intAlienIDIN = 0;
        int intBountyHunterIDIN = 0;
        int intGameInSessionIN = 0;
        bool blnGameStartedIN = false;
        bool blnScreenCaptureOnIN = false;
        bool blnSpecialAgentIN = false;

        if (stream.isWriting)
        {
            intAmountOfPlayersIn = gintAmountOfPlayers;
            stream.Serialize(ref intAmountOfPlayersIn);

            blnShowCharSelectIN = blnShowCharSelect;
            stream.Serialize(ref blnShowCharSelectIN);

            intCurrentPlayerPickingIN = intCurrentPlayerPicking;
            stream.Serialize(ref intCurrentPlayerPickingIN);

            blnPickingCharactersIN = blnPickingCharacters;
            stream.Serialize(ref blnPickingCharactersIN);

            blnHasPickedCharactersIN = blnHasPickedCharacters;
            stream.Serialize(ref blnHasPickedCharactersIN);

            blnAgentPickedIN = blnAgentPicked;
            stream.Serialize(ref blnAgentPickedIN);

            blnReporterPickedIN = blnReporterPicked;
            stream.Serialize(ref blnReporterPickedIN);

            blnAlienPickedIN = blnAlienPicked;
            stream.Serialize(ref blnAlienPickedIN);

            blnBountyHunterPickedIN = blnBountyHunterPicked;
            stream.Serialize(ref blnBountyHunterPickedIN);

            intAgentIDIN = intAgentID;
            stream.Serialize(ref intAgentIDIN);

            intReporterIDIN = intReporterID;
            stream.Serialize(ref intReporterIDIN);

            intAlienIDIN = intAlienID;
            stream.Serialize(ref intAlienIDIN);

            intBountyHunterIDIN = intBountyHunterID;
            stream.Serialize(ref intBountyHunterIDIN);

            intGameInSessionIN = intGameInSession;
            stream.Serialize(ref intGameInSessionIN);

            blnGameStartedIN = gblnGameStarted;
            stream.Serialize(ref blnGameStartedIN);

            blnScreenCaptureOnIN = blnScreenCaptureOn;
            stream.Serialize(ref blnScreenCaptureOnIN);

            blnSpecialAgentIN = blnSpecialAgent;
            stream.Serialize(ref blnSpecialAgentIN);

        }
        else //Is Reading
        {
            stream.Serialize(ref intAmountOfPlayersIn);
            intAmountOfPlayers = gintAmountOfPlayers = intAmountOfPlayersIn;

            stream.Serialize(ref blnShowCharSelectIN);
            blnShowCharSelect = blnShowCharSelectIN;

            stream.Serialize(ref intCurrentPlayerPickingIN);
            intCurrentPlayerPicking = intCurrentPlayerPickingIN;
            // Every received update starts another 1.5-second refresh of the player list.
            StartCoroutine(UpdatePlayerList(gintAmountOfPlayers));

            stream.Serialize(ref blnPickingCharactersIN);
            blnPickingCharacters = blnPickingCharactersIN;

            stream.Serialize(ref blnHasPickedCharactersIN);
            blnHasPickedCharacters = blnHasPickedCharactersIN;

            stream.Serialize(ref blnAgentPickedIN);
            blnAgentPicked = blnAgentPickedIN;

            stream.Serialize(ref blnReporterPickedIN);
            blnReporterPicked = blnReporterPickedIN;

            stream.Serialize(ref blnAlienPickedIN);
            blnAlienPicked = blnAlienPickedIN;

            stream.Serialize(ref blnBountyHunterPickedIN);
            blnBountyHunterPicked = blnBountyHunterPickedIN;

            stream.Serialize(ref intAgentIDIN);
            intAgentID = intAgentIDIN;

            stream.Serialize(ref intReporterIDIN);
            intReporterID = intReporterIDIN;

            stream.Serialize(ref intAlienIDIN);
            intAlienID = intAlienIDIN;

            stream.Serialize(ref intBountyHunterIDIN);
            intBountyHunterID = intBountyHunterIDIN;

            stream.Serialize(ref intGameInSessionIN);
            intGameInSession = intGameInSessionIN;

            stream.Serialize(ref blnGameStartedIN);
            gblnGameStarted = blnGameStartedIN;

            stream.Serialize(ref blnScreenCaptureOnIN);
            blnScreenCaptureOn = blnScreenCaptureOnIN;

            stream.Serialize(ref blnSpecialAgentIN);
            blnSpecialAgent = blnSpecialAgentIN;

        }


    }
}
