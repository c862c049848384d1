using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One component drives every kind of level object. enumSelectedObject picks the behaviour in both
/// Start and OnTriggerEnter, and only the matching variables block below is read.
/// </summary>
public class ObjectManager : MonoBehaviour
{
    public enum enumObjects
    {
        artifactNormal,     //Regular artifacts. Used for... well, collecting parts. Awfully revealing!
        artifactSpecial,    //Special artifacts. Not completable without this one. Give boosts.
        platformSpring,     //Pushes the player in the set direction
        pendulum,           //Swing to and fro.
        boostpad            //Gives the player a boost
    }
    /// <summary>
    /// Set this in the inspector before play starts, because the spring direction is built once in
    /// Start.
    /// </summary>
    public enumObjects enumSelectedObject = enumObjects.artifactNormal;
    PlayerScore m_ps;
    Boost m_b;

    //SUPER-SIZED INSPECTOR GUI :D
    public NormArtVariables normVars = new NormArtVariables();
    public SpecialArtVariables specVars = new SpecialArtVariables();
    public PendulumVariables pendVars = new PendulumVariables();
    public SpringVariables springVars = new SpringVariables();
    //coolness ends here

	void Start ()
    {
        switch(enumSelectedObject)
        {
            case enumObjects.artifactNormal:               
                break;
            case enumObjects.artifactSpecial:               
                break;
            case enumObjects.pendulum:                             
                break;
            case enumObjects.platformSpring:
                //Set up the initial direction upon finishing placing the spring
                SetUpSpringDirection();
                break;
            default:
                break;
        }
	}

    void OnTriggerEnter(Collider other) 
    {
        //Everything will probably need some kind of player object
        
        //Surround in try-catch to avoid crashing once we destroy the original player (provided some loser decides "exit game" xP)
        try 
        {
            // GetComponent returns null when the collider lacks the component. Both fields are
            // overwritten on every trigger contact, so they always refer to the latest collider.
            m_ps = other.GetComponent<PlayerScore>();
            m_b = other.GetComponent<Boost>();        
        }
        catch
        {
            //handling for the player leaving the game instead of crashing.
        }

        switch (enumSelectedObject)
        {
            case enumObjects.artifactNormal:
                // playerList stops the same player scoring twice from one normal artifact while it
                // still exists.
                if (other.tag == "Player" && !normVars.playerList.Contains(other.gameObject)) 
                   {
                        other.GetComponent<PlayerManager>().intScore += normVars.artifactPointValue;
                        normVars.particleFeedback.Play();
                        // Destroy only takes effect at the end of the frame, so the list update
                        // and sound below still run after this.
                        GivePointsNormArtifact(m_b, m_ps);                      
                        normVars.playerList.Add(other.gameObject);
                       // Stops any sound playing on a child before the collect event is posted on
                       // this object.
                       if(GetComponentInChildren<PlaySoundFile>() != null)
                       {
                           GetComponentInChildren<PlaySoundFile>().StopSound();
                       }

                       //Generic, mono-level sound, easy to tell the difference
                       AkSoundEngine.PostEvent("PLAY_ARTIFACT_COLLECT_SMALL", this.gameObject);
                   }
                break;
            case enumObjects.artifactSpecial:
                if (other.tag == "Player")
                {
                    specVars.particleFeedback.Play();
                    other.GetComponent<PlayerManager>().intScore += specVars.artifactPointValue;
                    if (GetComponentInChildren<PlaySoundFile>() != null)
                    {
                        GetComponentInChildren<PlaySoundFile>().StopSound();
                    }
                    AkSoundEngine.PostEvent("PLAY_ARTIFACT_COLLECT_LARGE", this.gameObject);

                    // The sound event is posted before Destroy and is attached to this gameObject.
                    // Adds to PlayerScore, starts the boost and removes the artifact.
                    GivePointsSpecialArtifact(m_b, m_ps); //No need for multiple special artfiacts for a monolevel ;) END LEVEL!
                }
                break;  
            case enumObjects.boostpad:
                if(other.tag == "Player")
                {
                    other.GetComponent<Movement>().ActivatePlayerBoost();
                }
                break;
            case enumObjects.pendulum:
                
                    // This reacts to any collider, not only players, and every contact moves the
                    // hammer again.
                    if (other.gameObject)
                    {
                        MovePendulum();
                    }
                
                break;
            case enumObjects.platformSpring:
                if (other.tag == "Player")
                {
                    BouncePlayer(other);
                }
                break;
            default:                
                break;
        }
    }

      
    #region Normal Artifact Functions
    /// <summary>
    /// The extra point is awarded and the artifact removed only when artifactHealth is exactly 1.
    /// With any other value the artifact stays, and playerList keeps that player from scoring
    /// again.
    /// </summary>
    void GivePointsNormArtifact(Boost playerBoost, PlayerScore playerScore)
    {
        print(playerScore.intScore);
        print(playerBoost.fltCurBoostAvail);
        if (normVars.artifactHealth == 1)
        {
            playerScore.intScore += 1; 
            Destroy(this.gameObject);
        }
        print(playerScore.intScore);
        print(playerBoost.fltCurBoostAvail);
    }

    /// <summary>
    /// Example: a currentBoostMod of 1.5 times an initialBoostGain of 10 gives 15. The default mod
    /// of 1.0 returns initialBoostGain unchanged.
    /// </summary>
    float BoostGained()
    {
        return normVars.currentBoostMod * normVars.initialBoostGain;
    }
    #endregion

    #region Specialty Artifact Functions
    void GivePointsSpecialArtifact(Boost playerBoost, PlayerScore playerScore)
    {
        playerScore.intScore += specVars.artifactPointValue;
        playerBoost.StartBoost();

        Destroy(this.gameObject);
    }
    #endregion

    #region Pendulum Functions

    void MovePendulum()
    {
        // Translate works in the hammer's local space by default. Each call shifts it 5 units
        // further along its own negative X, and the moves add up.
        pendVars.goHammer.transform.Translate(-5.0f, 0f, 0f);
    }

    #endregion

    #region Spring Functions
    void BouncePlayer(Collider player)
    {
        // The direction is not normalised. With right and up selected and a force of 500, the
        // force is (500, 500, 0), about 707 in magnitude.
        player.rigidbody.AddForce(springVars.vctNewBounceDirection * springVars.fltBounceForce);   
    }

    /// <summary>
    /// Adds one unit axis per selected enum onto vctNewBounceDirection. It adds instead of
    /// assigning, so any inspector value acts as a base. Example: left, up and none give (-1, 1,
    /// 0). All none leaves a zero vector, and the spring pushes with no force.
    /// </summary>
    void SetUpSpringDirection()
    {

        switch (springVars.enumIntendedX)
        {
            case SpringVariables.enumBounceDirectionX.left:
                springVars.vctNewBounceDirection += Vector3.left;
                break;
            case SpringVariables.enumBounceDirectionX.right:
                springVars.vctNewBounceDirection += Vector3.right;
                break;
            default:
                break;
        }

        switch (springVars.enumIntendedY)
        {
            case SpringVariables.enumBounceDirectionY.up:
                springVars.vctNewBounceDirection += Vector3.up;
                break;
            case SpringVariables.enumBounceDirectionY.down:
                springVars.vctNewBounceDirection += Vector3.down;
                break;
            default:
                break;
        }

        switch (springVars.enumIntendedZ)
        {
            case SpringVariables.enumBounceDirectionZ.forward:
                springVars.vctNewBounceDirection += Vector3.forward;
                break;
            case SpringVariables.enumBounceDirectionZ.backward:
                springVars.vctNewBounceDirection += Vector3.back;
                break;
            default:
                break;
        }
    }

    #endregion
}


#region Inspector GUI Variable Classes
//Syntactically I don't think I can have these in one class together...
//The reason why these are declared as separate classes is so they can be hidden when other methods are selected.
[System.Serializable]
public class NormArtVariables
{
    public int artifactHealth;
    public int artifactPointValue;
    public ParticleSystem particleFeedback;

    [HideInInspector]// Will be overwritten when the object is later configured, so why show it?
    public List<GameObject> playerList = new List<GameObject>();
    public float initialBoostGain = 0.0f; //How much Boost does the player gain per artifact?
    public float boostModIncreaseRate = 0.0f; //What to multiply the above value by, for each artifact gained?
    public float currentBoostMod = 1.0f; //This, multiplied by the initial boost gain, will give us an accurate added boost value
}
[System.Serializable]
public class SpecialArtVariables
{
    public int artifactPointValue;
    public ParticleSystem particleFeedback;
}
[System.Serializable]
public class PendulumVariables
{
    public GameObject goHammer;
}
[System.Serializable]
public class SpringVariables
{
    public enum enumBounceDirectionX
    {
        none,
        left,
        right
    }
    public enum enumBounceDirectionY
    {
        none,
        up,
        down
    }
    public enum enumBounceDirectionZ
    {
        none,
        forward,
        backward
    }
    public enumBounceDirectionX enumIntendedX = enumBounceDirectionX.none;
    public enumBounceDirectionY enumIntendedY = enumBounceDirectionY.none;
    public enumBounceDirectionZ enumIntendedZ = enumBounceDirectionZ.none;
    /// <summary>
    /// Starts at zero and is only accumulated onto by SetUpSpringDirection.
    /// </summary>
    public Vector3 vctNewBounceDirection = new Vector3();
    /// <summary>
    /// Scales the bounce direction in BouncePlayer.
    /// </summary>
    public float fltBounceForce = 500.0f;
}
#endregion
