using UnityEngine;

/// <summary>
/// Sits on the MainMenu object. Host Game makes this peer the server and player 1 and takes it to
/// the lobby; Join Game joins the server at strServerAddress as the next player; Options sets the
/// music and sound volume that GameplayMusic reads; Quit ends the game.
/// </summary>
public class MenuManager : MonoBehaviour
{
    //Port the server listens on
    public int intPort = 25000;

    //Address of the server Join Game connects to: this machine unless set otherwise
    public string strServerAddress = "localhost";

    //Volumes set in the options, 0 to 100
    public float MusicValue = 100f;
    public float SoundValue = 100f;

    private bool m_blnShowOptions = false;

    void OnGUI()
    {
        if (m_blnShowOptions == false)
        {
            if (GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.4f, Screen.width / 10f, Screen.height / 15f), "Host Game"))
            {
                // Three clients plus this server make four players. The rest runs in
                // OnServerInitialized.
                Network.InitializeServer(3, intPort, false);
            }
            if (GUI.Button(new Rect(Screen.width * 0.56f, Screen.height * 0.4f, Screen.width / 10f, Screen.height / 15f), "Join Game"))
            {
                // The rest runs in OnConnectedToServer, or OnFailedToConnect.
                Network.Connect(strServerAddress, intPort);
            }
            if (GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.5f, Screen.width / 10f, Screen.height / 15f), "Options"))
            {
                m_blnShowOptions = true;
            }
            if (GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.6f, Screen.width / 10f, Screen.height / 15f), "Quit"))
            {
                Application.Quit();
            }
        }
        else
        {
            GUI.Label(new Rect(Screen.width * 0.35f, Screen.height * 0.4f, Screen.width / 10f, Screen.height / 30f), "Music Volume");
            MusicValue = GUI.HorizontalSlider(new Rect(Screen.width * 0.45f, Screen.height * 0.4f, Screen.width / 5f, Screen.height / 30f), MusicValue, 0f, 100f);

            GUI.Label(new Rect(Screen.width * 0.35f, Screen.height * 0.5f, Screen.width / 10f, Screen.height / 30f), "Sound Volume");
            SoundValue = GUI.HorizontalSlider(new Rect(Screen.width * 0.45f, Screen.height * 0.5f, Screen.width / 5f, Screen.height / 30f), SoundValue, 0f, 100f);

            if (GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.6f, Screen.width / 10f, Screen.height / 15f), "Back"))
            {
                m_blnShowOptions = false;
            }
        }
    }

    void OnServerInitialized()
    {
        // The NetworkManager comes first: its Awake counts this peer as the first player. Group 3,
        // because PrepLoadLobbyScene clears the buffered calls of groups 0 and 1.
        GameObject goNetworkManager = Network.Instantiate(Resources.Load("NetworkManager", typeof(GameObject)), Vector3.zero, Quaternion.identity, 3) as GameObject;

        // The server is player 1. PlayerNetworkManager.Update takes the slot and name from this.
        GameObject goPlayerNetworkManager = Network.Instantiate(Resources.Load("PlayerNetworkManager", typeof(GameObject)), Vector3.zero, Quaternion.identity, 3) as GameObject;
        goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().intCurrentPlayerNumber = 1;

        goNetworkManager.GetComponent<NetworkManager>().PrepLoadLobbyScene();
    }

    void OnConnectedToServer()
    {
        // Clients are players 2 to 4 in join order: the server numbers them from 1. The server's
        // buffered calls then bring the NetworkManager and the lobby.
        GameObject goPlayerNetworkManager = Network.Instantiate(Resources.Load("PlayerNetworkManager", typeof(GameObject)), Vector3.zero, Quaternion.identity, 3) as GameObject;
        goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().intCurrentPlayerNumber = int.Parse(Network.player.ToString()) + 1;
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Could not join the game: " + error);
    }
}
