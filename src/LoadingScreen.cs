/*
 * Shows a loading screen with a randomly chosen tip and a looping frame animation, and after three
 * seconds asks the NetworkManager found by tag to load the game level.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
    public Texture2D loadingScreenBackground;
    public Texture2D tipBox;
    public Texture2D[] frames;
    public GUIStyle loadingText;
    public GUIStyle tipsText;
    public Font myFont;
    public string[] tips;
    public int framesPerSecond = 10;
    private int index;
    private int tipsIndex;
    private string tip;
    private AsyncOperation async;
    private NetworkManager netManager;

    private void Awake(){
        // Random.Range with ints excludes the upper bound, so the index lies in 0 to tips.Length -
        // 1; tips must be non-empty for the lookup in OnGUI to succeed.
        tipsIndex = Random.Range(0, tips.Length);
        netManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
    }

    // Use this for initialization
    private IEnumerator Start () {
        yield return new WaitForSeconds(3f);
        netManager.LoadGameLevel();
    }
	
	private void OnGUI()
	{
        GUIStyle Style = new GUIStyle();
        Style.font = myFont;
        // Integer scaling against a 1920-wide reference, e.g. 65 at 1920 and 43 at 1280.
        Style.fontSize = (int)(65 * Screen.width / 1920);
        Style.normal.textColor = Color.white;
        Style.alignment = TextAnchor.UpperLeft;

        GUIStyle tipStyle = new GUIStyle();
        tipStyle.font = myFont;
        tipStyle.fontSize = (int)(30 * Screen.width / 1920);
        tipStyle.normal.textColor = Color.black;
        tipStyle.alignment = TextAnchor.UpperLeft;

        GUI.BeginGroup(new Rect(0,0, Screen.width, Screen.height));
        // Picks the animation frame from elapsed time: at 2.35 s and 10 fps with 8 frames,
        // (int)23.5 = 23 and 23 % 8 = 7.
        index = (int)(Time.time * framesPerSecond) % frames.Length;
       
        string tempTip = tips[tipsIndex];

        GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), loadingScreenBackground);

        GUI.DrawTexture(new Rect(Screen.width/3.5f, Screen.height/6.3f, Screen.width/12, Screen.height/10), frames[index]);
        GUI.Label(new Rect(Screen.width/7.5f, Screen.height/5.6f, 100, 20), "Loading", Style);

        GUI.DrawTexture(new Rect(Screen.width/4.5f, Screen.height/1.2f, Screen.width/1.25f, Screen.height/20), tipBox);
        GUI.Label(new Rect(Screen.width/4.35f, Screen.height/1.186f, 100, 20), tempTip, tipStyle);

        GUI.EndGroup();
	}


}
