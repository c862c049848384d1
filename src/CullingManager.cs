/*
 * At start, collects objects tagged Player and puts each piece of player i on layer "Player" +
 * (i+1), then has that player's camera cull that layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class CullingManager : MonoBehaviour 
{
	public List<GameObject>Players = new List<GameObject>();

	void Start () 
	{
		GameObject[] gamePlayers = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject Player in gamePlayers)
		{
			Players.Add(Player);
		}

		for (int i = 0; i < gamePlayers.Length; i++)
		{
			CullingObjects cullPlayers = Players[i].GetComponent<CullingObjects>();
			// Any exception, such as a missing CullingObjects, is logged as ERROR and the next
			// player is tried.
			try{
					foreach (GameObject playerPieces in cullPlayers.playerObjects)
				{
					// Example: the first player, i = 0, gets layer "Player1".
					playerPieces.layer = LayerMask.NameToLayer("Player" + (i+1));
				}
				
					CullPlayer cullingPlayers = cullPlayers.myCamera.GetComponent<CullPlayer>();
					cullingPlayers.CullThisPlayer();
				}
			catch
			{
				Debug.Log("ERROR");
			}

		}
	}
}
