/*
 * Keeps a score that only the owning copy adds to, through an RPC.
 */
using UnityEngine;
public class PlayerScore : MonoBehaviour {

	public int intScore;

	[RPC]
	public void AddScore(int scoreToAdd)
	{
		if(networkView.isMine)
		{
			intScore += scoreToAdd;
		}
	}
}
