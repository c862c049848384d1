/*
 * Keeps one player's network identity alive across scene loads: a slot number, the matching slot
 * and character enums, and a score, kept in step with other peers through RPCs and the view's
 * serialization stream. The slot number travels in OnSerializeNetworkView, and Update turns a
 * nonzero number into the slot enum once. Update also pushes the spawned character's score while
 * NetworkManager's score flag is set, and on the owner sends the chosen character as a number.
 * When the named level finishes loading, the owner spawns its character at its slot's spawn point
 * and reports the slot to the server.
 */
using UnityEngine;

public class PlayerNetworkManager : MonoBehaviour
{
    //---------- GLOBAL VARIABLES -----------------
    public enum colPlayer { Undefined, Player1, Player2, Player3, Player4 };
    /// <summary>
    /// Starts Undefined; Update reads that value as the signal that the slot has not yet been set
    /// from intCurrentPlayerNumber.
    /// </summary>
    public colPlayer colCurrentPlayer = colPlayer.Undefined;

    public enum colCharacter { Undefined, Agent, Reporter, Alien, BountyHunter };
    /// <summary>
    /// Set by UpdateCharacter from the numbers 1 to 4; on the owner its value picks both the number
    /// sent to others and the prefab spawned.
    /// </summary>
    public colCharacter colCurrentCharacter = colCharacter.Undefined;

    /// <summary>
    /// Zero means no slot yet and Update ignores it until it is nonzero; non-owners receive it from
    /// OnSerializeNetworkView.
    /// </summary>
    public int intCurrentPlayerNumber = 0;
    /// <summary>
    /// Mirror of the spawned character's PlayerManager score, written by UpdateScoreCount locally
    /// and on the other peers.
    /// </summary>
    public int intCurrentScore = 0;

    /// <summary>
    /// The character this instance spawned in the current scene, or null before spawning and after
    /// each scene change.
    /// </summary>
    public GameObject m_goSpawnedPlayer;

    public GameObject m_goFindSpawn;
    //---------- PRIVATE -------------------------
    private bool m_blnAssignCurrentPlayer = true;
    /// <summary>
    /// Gates the character broadcast in Update; while it is false, the owner sends its character
    /// number every frame.
    /// </summary>
    private bool m_blnAssignedCharacter = false;

    private AsyncOperation asyncGameLevel;
    private bool gameLevelLoaded = false;

    //----------- AWAKE --------------------------
    //Dont Destroy
    void Awake()
    {
        // Keeps this object, with its slot and character, through level loads, so OnLevelWasLoaded
        // runs on it in the new scene.
        DontDestroyOnLoad(gameObject);
        m_blnAssignCurrentPlayer = true;
        // Drops any spawn point set in the Inspector; spawn points are looked up by name after
        // each load.
        m_goFindSpawn = null;
    }

    //---------- UPDATE --------------------------
    void Update()
    {
        //Check to ensure this is the correct Player object and assign all of the variables
        if (m_blnAssignCurrentPlayer && intCurrentPlayerNumber != 0)
        {
            //Assign current Player enum
            if (colCurrentPlayer == colPlayer.Undefined)
            {
                // RPCMode.Others does not run the method on the sender, so it is called locally
                // first and then broadcast. Example: number 3 sets the enum to Player3 and names
                // the object PlayerNetworkManagerP3, so the next frame takes the else branch.
                UpdateCurrentPlayer(intCurrentPlayerNumber);
                networkView.RPC("UpdateCurrentPlayer", RPCMode.Others, intCurrentPlayerNumber);
            }
            else
            {
                // Once the enum is set this check stops; a number outside 1 to 4 leaves the enum
                // Undefined, so the call above repeats every frame.
                m_blnAssignCurrentPlayer = false;
            }
        }

        //Assign current Score to the Server
        if (NetworkManager.m_loadScore == true)
        {
            // Only the owner pushes its score, once its character has spawned with a
            // PlayerManager.
            if (networkView.isMine && m_goSpawnedPlayer != null)
            {
                // Same local-then-Others pattern as the slot, so intCurrentScore matches on every
                // peer that receives the RPC.
                UpdateScoreCount(m_goSpawnedPlayer.GetComponent<PlayerManager>().intScore);
                networkView.RPC("UpdateScoreCount", RPCMode.Others, m_goSpawnedPlayer.GetComponent<PlayerManager>().intScore);
            }
        }

        //Checks if Player character is already instantiated
        if (!m_blnAssignedCharacter && networkView.isMine)
        {
            //PLAYER 1 -------------------
            if (colCurrentPlayer == colPlayer.Player1)
            {
                // The number sent depends only on the character (Agent 1, Reporter 2, Alien 3,
                // BountyHunter 4), matching what UpdateCharacter decodes; the slot only selects
                // which block runs.
                if (colCurrentCharacter == colCharacter.Agent)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 1);
                }
                if (colCurrentCharacter == colCharacter.Reporter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 2);
                }
                if (colCurrentCharacter == colCharacter.Alien)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 3);
                }
                if (colCurrentCharacter == colCharacter.BountyHunter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 4);
                }
            }

            //PLAYER 2 -------------------
            if (colCurrentPlayer == colPlayer.Player2)
            {
                if (colCurrentCharacter == colCharacter.Agent)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 1);
                }
                if (colCurrentCharacter == colCharacter.Reporter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 2);
                }
                if (colCurrentCharacter == colCharacter.Alien)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 3);
                }
                if (colCurrentCharacter == colCharacter.BountyHunter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 4);
                }
            }

            //PLAYER 3 -------------------
            if (colCurrentPlayer == colPlayer.Player3)
            {
                if (colCurrentCharacter == colCharacter.Agent)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 1);
                }
                if (colCurrentCharacter == colCharacter.Reporter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 2);
                }
                if (colCurrentCharacter == colCharacter.Alien)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 3);
                }
                if (colCurrentCharacter == colCharacter.BountyHunter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 4);
                }
            }

            //PLAYER 4 -------------------
            if (colCurrentPlayer == colPlayer.Player4)
            {
                if (colCurrentCharacter == colCharacter.Agent)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 1);
                }
                if (colCurrentCharacter == colCharacter.Reporter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 2);
                }
                if (colCurrentCharacter == colCharacter.Alien)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 3);
                }
                if (colCurrentCharacter == colCharacter.BountyHunter)
                {
                    networkView.RPC("UpdateCharacter", RPCMode.Others, 4);
                }
            }
        }
    }

    //------ SCENES CHANGED--------
    void OnLevelWasLoaded(int level)
    {
        // Cleared so a spawn point or player from an earlier scene is never reused.
        m_goFindSpawn = null;
        m_goSpawnedPlayer = null;

        // Both checks matter: the level name limits spawning to the game level, and isMine makes
        // only the owning peer spawn, since Network.Instantiate creates the object on every peer.
        if (Application.loadedLevelName == "MERFSOE_Prototype_Level" && networkView.isMine)
        {
            //Player 1
            if (colCurrentPlayer == colPlayer.Player1)
            {
                // Spawn points are found by name, P1Spawn to P4Spawn for slots 1 to 4; if the name
                // is missing, no character is spawned and the server is not told the slot.
                m_goFindSpawn = GameObject.Find("P1Spawn");

                if (m_goFindSpawn != null)
                {
                    if (colCurrentCharacter == colCharacter.Agent)
                    {
                        // Loads the prefab from a Resources path and instantiates it across the
                        // network in group 2, at the spawn point's position and rotation.
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Agent", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;

                    }
                    if (colCurrentCharacter == colCharacter.Reporter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Reporter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;

                    }
                    // The Alien has two exclusive branches: with NetworkManager.blnScreenCaptureOn
                    // set, a ScreenshotCam is spawned in place of the Alien model.
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn != true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Alien", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn == true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("ScreenshotCam", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.BountyHunter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_BountyHunter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                }

                // Only a character spawned above, which has a PlayerManager, is assigned. The
                // server is told the slot number, here 1.
                if (m_goSpawnedPlayer != null)
                {
                    m_goSpawnedPlayer.GetComponent<PlayerManager>().networkView.RPC("AssignPlayer", RPCMode.Server, 1);
                }
            }

            //Player 2
            if (colCurrentPlayer == colPlayer.Player2)
            {
                // Same steps as slot 1, with P2Spawn and slot number 2 sent to the server.
                m_goFindSpawn = GameObject.Find("P2Spawn");

                if (m_goFindSpawn != null)
                {
                    if (colCurrentCharacter == colCharacter.Agent)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Agent", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Reporter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Reporter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn != true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Alien", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn == true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("ScreenshotCam", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.BountyHunter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_BountyHunter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                }

                if (m_goSpawnedPlayer != null)
                {
                    m_goSpawnedPlayer.GetComponent<PlayerManager>().networkView.RPC("AssignPlayer", RPCMode.Server, 2);
                }
            }

            //Player 3
            if (colCurrentPlayer == colPlayer.Player3)
            {
                // Slot 3 uses P3Spawn and reports 3.
                m_goFindSpawn = GameObject.Find("P3Spawn");

                if (m_goFindSpawn != null)
                {
                    if (colCurrentCharacter == colCharacter.Agent)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Agent", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Reporter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Reporter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn != true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Alien", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn == true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("ScreenshotCam", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.BountyHunter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_BountyHunter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                }

                if (m_goSpawnedPlayer != null)
                {
                    m_goSpawnedPlayer.GetComponent<PlayerManager>().networkView.RPC("AssignPlayer", RPCMode.Server, 3);
                }
            }

            //Player 4
            if (colCurrentPlayer == colPlayer.Player4)
            {
                // Slot 4 uses P4Spawn and reports 4.
                m_goFindSpawn = GameObject.Find("P4Spawn");

                if (m_goFindSpawn != null)
                {
                    if (colCurrentCharacter == colCharacter.Agent)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Agent", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Reporter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Reporter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn != true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_Alien", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.Alien && NetworkManager.blnScreenCaptureOn == true)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("ScreenshotCam", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                    if (colCurrentCharacter == colCharacter.BountyHunter)
                    {
                        m_goSpawnedPlayer = Network.Instantiate(Resources.Load("Character Models/Player_BountyHunter", typeof(GameObject)), m_goFindSpawn.transform.position, m_goFindSpawn.transform.rotation, 2) as GameObject;
                    }
                }
                if (m_goSpawnedPlayer != null)
                {
                    m_goSpawnedPlayer.GetComponent<PlayerManager>().networkView.RPC("AssignPlayer", RPCMode.Server, 4);
                }
            }
        }
    }

    //------LOAD SCENE-------
    public void LoadGameLevel()
    {
            // Only starts the asynchronous load; spawning happens later in OnLevelWasLoaded, and
            // only when the loaded level has this same name.
            asyncGameLevel = Application.LoadLevelAsync("MERFSOE_Prototype_Level");
    }

    //---------------- RPC FUNCTIONS -------------
    [RPC] void UpdateScoreCount(int scoreCount)
    {
        // Runs locally and, by RPC, on the other peers; it overwrites rather than adds, so the
        // last score received wins.
        intCurrentScore = scoreCount;
    }

    [RPC] void UpdateCharacter(int currentCharacterNum)
    {
        // Numbers outside 1 to 4 leave the character unchanged.
        if (currentCharacterNum == 1)
        {
            colCurrentCharacter = colCharacter.Agent;
        }
        if (currentCharacterNum == 2)
        {
            colCurrentCharacter = colCharacter.Reporter;
        }
        if (currentCharacterNum == 3)
        {
            colCurrentCharacter = colCharacter.Alien;
        }
        if(currentCharacterNum == 4)
        {
            colCurrentCharacter = colCharacter.BountyHunter;
        }
    }

    /// <summary>
    /// Each slot gets a distinct object name; a number outside 1 to 4 changes neither name nor
    /// enum, though the log line still prints.
    /// </summary>
    [RPC] void UpdateCurrentPlayer(int currentPlayerNumber)
    {
        if (currentPlayerNumber == 1)
        {
            name = "PlayerNetworkManagerP1";
            colCurrentPlayer = colPlayer.Player1;
        }
        if (currentPlayerNumber == 2)
        {
            name = "PlayerNetworkManagerP2";
            colCurrentPlayer = colPlayer.Player2;
        }
        if (currentPlayerNumber == 3)
        {
            name = "PlayerNetworkManagerP3";
            colCurrentPlayer = colPlayer.Player3;
        }
        if (currentPlayerNumber == 4)
        {
            name = "PlayerNetworkManagerP4";
            colCurrentPlayer = colPlayer.Player4;
        }
        Debug.Log("Player Number Updated");
    }
    /// <summary>
    /// Runs on the server when a client leaves: clears that player's buffered RPCs so later joiners
    /// do not receive them, then destroys the objects it network-instantiated.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
    }

    /// <summary>
    /// Because this object survives scene loads, it is destroyed here when the connection ends, so
    /// its slot and character are not carried into a later session.
    /// </summary>
    void OnDisconnectedFromServer()
    {
        Destroy(gameObject);
    }
    //--------------SERIALIZE VIEW-------------
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        // One ref call serves both directions: when writing, temp carries the owner's number out;
        // when reading, Serialize fills temp, which then replaces the local number.
        int temp = 0;

        if (stream.isWriting)
        {
            temp = intCurrentPlayerNumber;
            stream.Serialize(ref temp);
        }
        else
        {
            stream.Serialize(ref temp);
            // This is how peers that do not own the view learn the slot number that Update then
            // turns into the enum.
            intCurrentPlayerNumber = temp;
        }

    }
}
