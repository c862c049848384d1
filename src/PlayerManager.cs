/*
 * Keeps a networked player in sync. The owning peer writes position, rotation and score on each
 * serialization tick, and other peers read them into the last-received fields. Update then eases
 * the visible transform of non-owned copies toward those fields. AssignPlayer, an RPC, sets the
 * player slot and whether this peer owns the object, and disconnecting destroys it and loads the
 * main menu.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour 
{
	public enum colPlayer
	{
		Undefined,
		Player1,
		Player2,
		Player3,
		Player4
	}
	public colPlayer colCurrentPlayer;
	
	public enum colPlayerIsMine
	{
		NotMyPlayer,
		MyPlayer
	}
	public colPlayerIsMine colCurrentPlayerIsMine;
    //The victory/high-score value
    public int intScore;

    private Vector3 m_vecLastRecievedPosition;
    public Quaternion m_vecLastRecievedRotation;


    /// <summary>
    /// Seeding from the current transform keeps remote copies in place until the first packet
    /// arrives, rather than pulling them toward the zero vector.
    /// </summary>
    void Start()
    {
        //set the last recieved position to the default position.
        m_vecLastRecievedPosition = transform.position;

        // set the last recieved rotation to the dafualt rotation
        m_vecLastRecievedRotation = transform.rotation;

        // The locally owned object gets listener id 0 and every other copy gets 1.
        if(networkView.isMine)
            GetComponent<AkAudioListener>().listenerId = 0;
        else
            GetComponent<AkAudioListener>().listenerId = 1;
    }

    void Update()
    {
        if (Network.isClient || Network.isServer)
        {
            if (networkView.isMine == false)
            {
                //this is old player code for after the players have been translated by their relative networking positions
                transform.position = Vector3.Lerp(transform.position, m_vecLastRecievedPosition, Time.deltaTime * 10);
                // A factor of Time.deltaTime * 10 at 60 fps is about 0.167, so each frame closes
                // roughly a sixth of the gap to the last received pose.
                transform.rotation = Quaternion.Lerp(transform.rotation, m_vecLastRecievedRotation, Time.deltaTime * 10);
            }
        }
    }

    void OnDisconnectedFromServer()
    {
        //Go back to main menu.
        Destroy(gameObject);
        Application.LoadLevel("MainMenu");
    }


	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
        Vector3 vecPosition = Vector3.zero;
        Quaternion vecRotation = new Quaternion(0, 0, 0, 0);

        int vecScoreIntake = 0;

        // The reading branch must take values in the same order they are written: position,
        // rotation, then score.
        if (stream.isWriting)
        {
            //position information
            vecPosition = transform.position;
            stream.Serialize(ref vecPosition);

            //rotation information
            vecRotation = transform.rotation;
            stream.Serialize(ref vecRotation);

            //score information
            vecScoreIntake = intScore;
            stream.Serialize(ref vecScoreIntake);
        }
        else
        {
            //position information
            stream.Serialize(ref vecPosition);
            m_vecLastRecievedPosition = vecPosition;

            //rotational information -> for like -> like -> smoothlook dude.
            stream.Serialize(ref vecRotation);
            m_vecLastRecievedRotation = vecRotation;

            //score information
            stream.Serialize(ref vecScoreIntake);
            intScore = vecScoreIntake;

        }
	    
	}

    [RPC]
    private void AssignPlayer(int curPlayNum)
    {
        // Values outside 1–4 leave colCurrentPlayer unchanged.
        if (curPlayNum == 1)
        {
            colCurrentPlayer = colPlayer.Player1;
        }
        if (curPlayNum == 2)
        {
            colCurrentPlayer = colPlayer.Player2;
        }
        if (curPlayNum == 3)
        {
            colCurrentPlayer = colPlayer.Player3;
        }
        if (curPlayNum == 4)
        {
            colCurrentPlayer = colPlayer.Player4;
        }

        if (networkView.isMine == true)
        {
            colCurrentPlayerIsMine = colPlayerIsMine.MyPlayer;

            
        }
        else
        {
            colCurrentPlayerIsMine = colPlayerIsMine.NotMyPlayer;
        }
    }
}
