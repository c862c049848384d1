using UnityEngine;

/// <summary>
/// Sits on an artifact's child. Posts its Wwise event when it starts, and ObjectManager stops that
/// sound through StopSound when the artifact is collected.
/// </summary>
public class PlaySoundFile : MonoBehaviour
{
    //Wwise event to post, set in the inspector
    public string strEventName;

    void Start()
    {
        AkSoundEngine.PostEvent(strEventName, gameObject);
    }

    public void StopSound()
    {
        AkSoundEngine.StopAll(gameObject);
    }
}
