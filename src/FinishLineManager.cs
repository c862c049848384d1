/*
 * Counts players who enter the finish trigger and scales each one's score by finishing order. On
 * the peer that owns the crossing player, it also sets the win flag on the music component and
 * frees the cursor. The crossing count is kept in step over the network by view serialization. The
 * UpdateList RPC adds players who crossed on other peers to the list by slot name, without
 * changing the count or any score.
 */
using UnityEngine;
using System.Collections.Generic;

public class FinishLineManager : MonoBehaviour 
{

    public List<GameObject> players;
    public int intPlayersCross;

    private int m_intConnections;
    private bool m_blnShowUI;

    GameplayMusic _gameplayMusic;
    
    void Awake()
    {
        intPlayersCross = 0;
        m_intConnections = NetworkManager.gintAmountOfPlayers;

		m_blnShowUI = false;
        _gameplayMusic = GameObject.Find("WwiseGlobal").GetComponent<GameplayMusic>();
    }

    void Update()
    {
        if (intPlayersCross > 0)
        {
            m_blnShowUI = true;
        }
    }

    void OnGUI()
    {
     
    }


    void OnTriggerEnter(Collider other)
    {
        // A player already listed is not counted again.
        if (other.gameObject.tag == "Player" && !players.Contains(other.gameObject))
        {
			// Only the peer that owns the crossing player's network view gets the win flag and a
			// free cursor, but every peer records the crossing below.
			if(other.gameObject.networkView.isMine)
			{                
                _gameplayMusic.hasWon = true;
                Screen.showCursor = true;
                Screen.lockCursor = false;
				                
			}
            
            //code that add score logic when a player crosses the finish line

            players.Add(other.gameObject);
            intPlayersCross += 1;
            
            // After the add, players.Count is the finishing place: first scales by 1.4, down to
            // fourth by 1.1, and fifth or later keep their score. The int cast drops the fraction,
            // so a score of 15 in fourth place becomes 16, from 16.5.
            if(players.Count == 1){
                other.GetComponent<PlayerManager>().intScore = (int)(other.GetComponent<PlayerManager>().intScore * 1.4f);
            }
            if(players.Count == 2){
                other.GetComponent<PlayerManager>().intScore = (int)(other.GetComponent<PlayerManager>().intScore * 1.3f);
            }
            if(players.Count == 3){
                other.GetComponent<PlayerManager>().intScore = (int)(other.GetComponent<PlayerManager>().intScore * 1.2f);
            }
            if(players.Count == 4){
                other.GetComponent<PlayerManager>().intScore = (int)(other.GetComponent<PlayerManager>().intScore * 1.1f);
            }
        }
    }

    /// <summary>
    /// Sent by Movement with the slot name (PlayerManager.colCurrentPlayer, e.g. "Player2") of a
    /// player that crossed on another peer. That player goes into the list once.
    /// </summary>
    [RPC]
    void UpdateList(string strPlayer)
    {
        foreach (GameObject goPlayer in GameObject.FindGameObjectsWithTag("Player"))
        {
            // Matching is on the slot name string alone, and the Contains check keeps a player
            // from being listed twice.
            if (goPlayer.GetComponent<PlayerManager>().colCurrentPlayer.ToString() == strPlayer && !players.Contains(goPlayer))
            {
                players.Add(goPlayer);
            }
        }
    }

    /// <summary>
    /// The peer that owns the network view writes intPlayersCross, and every other peer overwrites
    /// its own count with the value it receives.
    /// </summary>
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        int temp = new int();

        if(stream.isWriting)
        {
            temp = intPlayersCross;
            stream.Serialize(ref temp);
        }
        else
        {
            stream.Serialize(ref temp); 
            intPlayersCross = temp;
        }
    }



}
