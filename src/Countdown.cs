using UnityEngine;
using System.Collections;

/// <summary>
/// Sits disabled on the NetworkManager object. NetworkManager.Update enables it once every player
/// exists in the race level; it counts down, releases the frozen players through
/// NetworkManager.gblnGameStarted and turns itself off.
/// </summary>
public class Countdown : MonoBehaviour
{
    //Seconds counted down before the race starts
    public int intCountdownFrom = 3;
    private int m_intCount;

    void OnEnable()
    {
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        // One number a second: 3, 2, 1.
        for (m_intCount = intCountdownFrom; m_intCount > 0; m_intCount--)
        {
            yield return new WaitForSeconds(1f);
        }

        NetworkManager.gblnGameStarted = true;
        enabled = false;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width / 2 - Screen.width / 40, Screen.height / 3, Screen.width / 20, Screen.height / 15), m_intCount.ToString());
    }
}
