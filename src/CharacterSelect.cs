using UnityEngine;

/// <summary>
/// Sits in lobbyScene. Lists the players, lets the server open the pick, offers the player whose
/// turn it is every character not yet picked, and has the server start the game once all have
/// picked.
/// </summary>
public class CharacterSelect : MonoBehaviour
{
    private NetworkManager nm;
    private PlayerNetworkManager m_pnmMine;

    void Start()
    {
        nm = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
    }

    void Update()
    {
        // Our own PlayerNetworkManager is in playerList once NetworkManager has updated the list.
        if (m_pnmMine == null)
        {
            for (int i = 0; i < nm.intAmountOfPlayers; i++)
            {
                if (nm.playerList[i].goPlayerNetworkManager != null && nm.playerList[i].goPlayerNetworkManager.networkView.isMine)
                {
                    m_pnmMine = nm.playerList[i].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>();
                }
            }
        }

        // Everybody has picked: the server closes the game to joiners and loads it.
        if (Network.isServer && nm.blnHasPickedCharacters && nm.intGameInSession == 0)
        {
            nm.intGameInSession = 1;
            nm.PrepLoadGameScene();
        }
    }

    void OnGUI()
    {
        for (int i = 0; i < nm.intAmountOfPlayers; i++)
        {
            GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * (0.2f + 0.05f * i), Screen.width / 5f, Screen.height / 30f), "Player " + (i + 1) + ": " + (nm.playerList[i].goPlayerNetworkManager != null ? nm.playerList[i].goPlayerNetworkManager.GetComponent<PlayerNetworkManager>().colCurrentCharacter : PlayerNetworkManager.colCharacter.Undefined));
        }

        if (Network.isServer && nm.blnShowCharSelect == false)
        {
            if (GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.8f, Screen.width / 10f, Screen.height / 15f), "Start Pick"))
            {
                nm.blnShowCharSelect = true;
                nm.blnPickingCharacters = true;
            }
        }

        if (nm.blnShowCharSelect && nm.blnPickingCharacters)
        {
            GUI.Label(new Rect(Screen.width * 0.45f, Screen.height * 0.2f, Screen.width / 5f, Screen.height / 30f), "Player " + nm.intCurrentPlayerPicking + " is picking");

            // Only the player whose turn it is gets the characters nobody has taken yet. The codes
            // sent are the ones UpdateCharacterList reads.
            if (m_pnmMine != null && nm.intCurrentPlayerPicking == m_pnmMine.intCurrentPlayerNumber)
            {
                if (nm.blnAgentPicked == false && GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.3f, Screen.width / 10f, Screen.height / 15f), "Agent"))
                {
                    m_pnmMine.colCurrentCharacter = PlayerNetworkManager.colCharacter.Agent;
                    nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, 0);
                }
                if (nm.blnReporterPicked == false && GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.4f, Screen.width / 10f, Screen.height / 15f), "Reporter"))
                {
                    m_pnmMine.colCurrentCharacter = PlayerNetworkManager.colCharacter.Reporter;
                    nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, 1);
                }
                if (nm.blnAlienPicked == false && GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.5f, Screen.width / 10f, Screen.height / 15f), "Alien"))
                {
                    m_pnmMine.colCurrentCharacter = PlayerNetworkManager.colCharacter.Alien;
                    nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, 2);
                }
                if (nm.blnBountyHunterPicked == false && GUI.Button(new Rect(Screen.width * 0.45f, Screen.height * 0.6f, Screen.width / 10f, Screen.height / 15f), "Bounty Hunter"))
                {
                    m_pnmMine.colCurrentCharacter = PlayerNetworkManager.colCharacter.BountyHunter;
                    nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, 3);
                }
            }
        }
    }
}
