using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour 
{
	private NetworkManager nm;
	public int numberOfPlayers;
    public List<string> PlayersRef = new List<string>();
    public List<int> PlayerScores = new List<int>();

    // Use this for initialization
    void Start () 
    {        
		nm = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
		numberOfPlayers = nm.intAmountOfPlayers;

        //Places player references in array
        for(int i = 1; i <= numberOfPlayers; i++)
        {
            string temp;
            temp = "Player" + i;

            PlayersRef.Add(temp);

            //Also gives the player a 0 score
            PlayerScores.Add(0);
        }
    }
}
