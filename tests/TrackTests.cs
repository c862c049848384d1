// Jobs 11, 12, 14, 15, 16, 20: artifacts and score, track pieces, HUD, pause, debug panel, lights
// and colour; then the rules they rest on.
using System;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TrackTests : World
{
    static GameObject Agent() { return (GameObject)Object.Instantiate(Resources.Load("Character Models/Player_Agent")); }
    static Vector3 At(string name) { return GameObject.Find(name).transform.position; }
    static int Line(string text) { return Engine.Lines.FindIndex(l => l == text); }

    // The race level with the hosted game's NetworkManager, after the countdown.
    static void Race()
    {
        Load("MERFSOE_Prototype_Level");
        Object.Instantiate(Resources.Load("NetworkManager"));
        NetworkManager.gblnGameStarted = true;
    }

    // A runner after the gravity switch: gravity toward the wall (-x), its up off the wall.
    static GameObject OnWall(GameObject p, Vector3 pos)
    {
        p.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.right);
        p.GetComponent<Gravity>().vctCurrentGravityDirection = Vector3.left;
        p.transform.position = pos;
        p.rigidbody.velocity = Vector3.zero;
        return p;
    }

    // Job 11: a normal artifact (health 1) scores, adds to PlayerScore and goes; the special one
    // scores, boosts and goes; each stops its loop sound, then posts its collect sound.
    [Fact]
    public void Job11_ArtifactsScoreBoostAndVanish()
    {
        Race();
        GameObject p = Agent();
        p.transform.position = At("Artifact");
        Engine.Frames(3);
        Assert.Equal(10, p.GetComponent<PlayerManager>().intScore);
        Assert.Equal(1, p.GetComponent<PlayerScore>().intScore);
        Assert.Null(GameObject.Find("Artifact"));
        Assert.InRange(Line("Wwise StopAll on Artifact Sound"), 0, Line("Wwise PostEvent \"PLAY_ARTIFACT_COLLECT_SMALL\" on Artifact") - 1);

        p.transform.position = At("SpecialArtifact");
        Engine.Frames(3);
        Assert.Equal(35, p.GetComponent<PlayerManager>().intScore);
        Assert.Equal(26, p.GetComponent<PlayerScore>().intScore);
        Assert.Equal(300f, p.GetComponent<Movement>().fltMovementSpeed);
        Assert.Equal(24f, p.GetComponent<Movement>().fltAcceleration);
        Assert.Null(GameObject.Find("SpecialArtifact"));
        Assert.InRange(Line("Wwise StopAll on SpecialArtifact Sound"), 0, Line("Wwise PostEvent \"PLAY_ARTIFACT_COLLECT_LARGE\" on SpecialArtifact") - 1);
        NoException();
    }

    // Rule (job 11): a normal artifact whose health is not 1 stays and scores once per player.
    [Fact]
    public void NormalArtifactScoresOncePerPlayer()
    {
        Race();
        GameObject a = Agent(), b = Agent();
        a.transform.position = At("Artifact (2)");
        Engine.Frames(3);
        a.transform.position = At("P1Spawn");
        Engine.Frames(3);
        a.transform.position = At("Artifact (2)");
        b.transform.position = At("Artifact (2)");
        Engine.Frames(3);
        Assert.Equal(10, a.GetComponent<PlayerManager>().intScore);
        Assert.Equal(10, b.GetComponent<PlayerManager>().intScore);
        Assert.Equal(0, a.GetComponent<PlayerScore>().intScore);
        Assert.NotNull(GameObject.Find("Artifact (2)"));
        Assert.Equal(2, Engine.Lines.Count("Wwise StopAll on Artifact (2) Sound".Equals));   // a, then b
    }

    // Rule (job 11): PlayerScore.AddScore, sent to every peer, counts only on the owner's copy.
    [Fact]
    public void AddScoreCountsOnlyForTheOwner()
    {
        Network.InitializeServer(3, 25000, false);
        NetworkPlayer other = Engine.AddRemotePlayer();
        Object prefab = Resources.Load("Character Models/Player_Agent");
        GameObject mine = (GameObject)Network.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0);
        GameObject copy = (GameObject)Network.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0);
        foreach (NetworkView v in copy.GetComponents<NetworkView>()) v.owner = other;
        mine.networkView.RPC("AddScore", RPCMode.All, 5);
        copy.networkView.RPC("AddScore", RPCMode.All, 5);
        Assert.Equal(5, mine.GetComponent<PlayerScore>().intScore);
        Assert.Equal(0, copy.GetComponent<PlayerScore>().intScore);
    }

    // Job 12: on the wall, both springs push the runner off it, each pendulum drops its hammer,
    // the fan blows it off the wall and the conveyor carries it along.
    [Fact]
    public void Job12_TrackPiecesMoveTheRunner()
    {
        Race();
        GameObject p = Agent();
        foreach (string spring in new[] { "Spring", "SpringPad" })
        {
            OnWall(p, At(spring));
            Engine.Frames(3);
            Assert.InRange(p.rigidbody.velocity.x, 9.5f, 10f);
        }
        foreach (string n in new[] { "", " (2)" })
        {
            float y = At("Hammer" + n).y;
            OnWall(p, At("Pendulum" + n));
            Engine.Frames(3);
            Assert.Equal(y - 5, At("Hammer" + n).y, 3);
        }
        OnWall(p, At("Fan"));
        Engine.Frames(30);
        Assert.InRange(p.rigidbody.velocity.x, 2f, 3f);
        Vector3 belt = OnWall(p, At("Conveyor") + new Vector3(1.5f, -3, -2)).transform.position;
        Engine.Frames(30);
        Assert.InRange(p.transform.position.z - belt.z, 4.4f, 5f);   // 10 a second, from the first contact
        NoException();
    }

    // Job 12: after one second the fan blades turned 500 degrees about x, the laser 25 about y,
    // the platform slid 2 along z and the floating object rose.
    [Fact]
    public void Job12_SpinningAndFloatingPieces()
    {
        Race();
        Vector3 platform = At("FloatingPlatform"), floater = At("FloatingObject");
        Engine.Frames(59);
        Assert.InRange((Quaternion.Euler(500, 0, 0) * Vector3.up - GameObject.Find("FanBlades").transform.up).magnitude, 0f, 1e-3f);
        Assert.Equal(25f, GameObject.Find("RotatingLaser").transform.eulerAngles.y, 2);
        Assert.InRange((platform + new Vector3(0, 0, 59 * 2f / 60) - At("FloatingPlatform")).magnitude, 0f, 1e-3f);
        Assert.Equal(0.354f, At("FloatingObject").y - floater.y, 1);
        NoException();
    }

    // Rule (job 12): a floating platform turns at start + max, then at start + min, and back; one
    // set off the negative way turns at min first.
    [Fact]
    public void FloatingPlatformTurnsAtItsBounds()
    {
        Race();
        FloatingPlatforms back = Builders.Obj("Back", Vector3.zero, Vector3.one).AddComponent<FloatingPlatforms>();
        back.blnRelativeToWorld = true;
        back.fltZ = -1; back.fltMinZ = -3; back.fltMaxZ = 3; back.fltSpeed = 2;
        float z0 = At("FloatingPlatform").z, min = 0, max = 0, step = 2f / 60;
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            float z = At("FloatingPlatform").z - z0;
            min = Math.Min(min, z); max = Math.Max(max, z);
        }
        Assert.InRange(max, 3f, 3f + step + 1e-3f);
        Assert.InRange(min, -3f - step - 1e-3f, -3f);
        Assert.InRange(At("FloatingPlatform").z - z0, -2.1f, -1.9f);   // rising again
        Assert.InRange(At("Back").z, 1.5f, 2.5f);   // set off the negative way: -3, 3, falling again
    }

    // Rule (job 12): a switched object keeps its state for the off time, then is on for the on
    // time and off for the off time, over and over.
    [Fact]
    public void ObjectOnOffKeepsItsTiming()
    {
        Engine.RegisterLevel("TrackSwitch", () =>
        {
            GameObject a = Builders.Obj("A", Vector3.zero, Vector3.one), b = Builders.Obj("B", Vector3.zero, Vector3.one);
            b.SetActive(false);
            foreach (GameObject go in new[] { a, b })
            {
                ObjectOnOff s = Builders.Obj(go.name + "Switch", Vector3.zero, Vector3.one).AddComponent<ObjectOnOff>();
                s.goObject = go; s.fltTimeToStayOn = 1; s.fltTimeToStayOff = 2;
            }
        });
        Load("TrackSwitch");
        GameObject ga = GameObject.Find("A"), gb = Engine.Objects.First(o => o.name == "B");
        string seen = "";
        foreach (float t in new[] { 1.5f, 2.5f, 3.5f, 4.5f, 5.5f })
        {
            Engine.Frames((int)Math.Round(t * 60) - Time.frameCount);
            seen += (ga.activeSelf ? "A" : "a") + (gb.activeSelf ? "B" : "b") + " ";
        }
        Assert.Equal("Ab AB ab ab AB ", seen);
    }

    // Rule (job 12): the pendulum piece moves its hammer for any body, again on each entry; the
    // spring pad and the fan push only players; a belt switched off carries nothing.
    [Fact]
    public void PiecesReactToWhatTheyShould()
    {
        Race();
        GameObject crate = Builders.Obj("Crate", At("Pendulum (2)"), Vector3.one, Builders.Col.Solid);
        crate.AddComponent<Rigidbody>().useGravity = false;
        float y = At("Hammer (2)").y;
        Engine.Frames(3);
        crate.transform.position = At("P1Spawn") + Vector3.up * 5;
        Engine.Frames(3);
        crate.transform.position = At("Pendulum (2)");
        Engine.Frames(3);
        Assert.Equal(y - 10, At("Hammer (2)").y, 3);
        foreach (string piece in new[] { "SpringPad", "Fan" })
        {
            crate.transform.position = At(piece);
            Engine.Frames(10);
            Assert.Equal(Vector3.zero, crate.rigidbody.velocity);
        }
        GameObject.Find("Conveyor").GetComponent<ConveyerBelt>().blnBeltOn = false;
        Vector3 belt = OnWall(Agent(), At("Conveyor") + new Vector3(1.5f, -3, -2)).transform.position;
        Engine.Frames(30);
        Assert.Equal(belt.z, GameObject.FindWithTag("Player").transform.position.z, 2);
    }

    // Job 14: a hosted race shows the player's slot: ring background, portrait of the picked
    // character, the first slot's ring, and the score the player made.
    [Fact]
    public void Job14_HudShowsTheHostsSlot()
    {
        Load("MainMenu"); Engine.Frame();
        Engine.Click("Host Game"); Engine.Frames(100);
        Engine.Click("Start Pick"); Engine.Frames(2);
        Engine.Click("Reporter"); Engine.Frames(400);
        GameObject p = GameObject.FindWithTag("Player");
        p.transform.position = At("Artifact");
        Engine.Frames(3);
        string slot = "(50, 810, 320, 229.29) ";
        Assert.Equal(new[] { "DrawTexture " + slot + "tex:RingBackground", "DrawTexture " + slot + "tex:Reporter",
            "DrawTexture " + slot + "tex:PurpleRing", "Label (300, 835, 74, 149) \"10\"" },
            Engine.DrawList.Where(e => e.rect.y >= 810).Select(e => e.ToString()));
        NoException();
    }

    // Rule (job 14): no NetworkManager, no bar; with one, a slot per player, ring by slot and
    // portrait by character (the special Agent's own portrait).
    [Fact]
    public void HudSlotsFollowThePlayerList()
    {
        GameObject alone = Agent();
        Engine.Frames(2);
        Assert.DoesNotContain(Engine.DrawList, e => e.rect.y >= 810);
        Assert.DoesNotContain(Engine.Lines, l => l.Contains("HUD.OnGUI"));
        Object.Destroy(alone);

        NetworkManager nm = ((GameObject)Object.Instantiate(Resources.Load("NetworkManager"))).GetComponent<NetworkManager>();
        NetworkManager.blnSpecialAgent = true;
        nm.intAmountOfPlayers = 4;
        for (int i = 0; i < 4; i++)
        {
            nm.playerList[i].colCurrentCharacter = (PlayersConnectedList.colCharacter)(i + 1);
            nm.playerList[i].intPlayerScore = 7 * i;
        }
        Agent();
        Engine.Frames(2);
        string[] portraits = { "TomDowd", "Reporter", "Alien", "BountyHunter" }, rings = { "Purple", "Yellow", "Green", "Red" };
        var expected = Enumerable.Range(0, 4).SelectMany(i => new[] { (50 + 480 * i) + " tex:RingBackground", (50 + 480 * i) + " tex:" + portraits[i],
            (50 + 480 * i) + " tex:" + rings[i] + "Ring", (300 + 480 * i) + " \"" + 7 * i + "\"" });
        Assert.Equal(expected, Engine.DrawList.Where(e => e.rect.y >= 810).Select(e => e.rect.x + " " + e.text));
    }

    // Job 15: P pauses (frozen, PAUSED with Unpause and Exit Game); Unpause resumes the state and
    // hides the cursor; Exit Game quits.
    [Fact]
    public void Job15_PauseWithTheKeyboard()
    {
        Race();
        Movement m = Agent().GetComponent<Movement>();
        m.transform.position = At("P1Spawn");
        Engine.Frames(5);
        Engine.Hold(KeyCode.P); Engine.Frame(); Engine.Release(KeyCode.P); Engine.Frame();
        Assert.Equal(Movement.enumPlayerStates.frozen, m.enumCurrentState);
        Assert.Equal("\"PAUSED\" \"Unpause\" \"Exit Game\"", string.Join(" ", Engine.DrawList.Where(e => e.rect.y < 800).Select(e => e.text)));
        Assert.True(Screen.showCursor);
        Assert.True(Engine.Click("Unpause")); Engine.Frames(2);
        Assert.Equal(Movement.enumPlayerStates.still, m.enumCurrentState);
        Assert.False(Screen.showCursor);
        Assert.DoesNotContain(Engine.DrawList, e => e.rect.y < 800);
        Engine.Hold(KeyCode.P); Engine.Frame(); Engine.Release(KeyCode.P); Engine.Frame();
        Assert.True(Engine.Click("Exit Game")); Engine.Frames(2);
        Assert.True(Engine.QuitRequested);
    }

    // Rule (job 15): on a pad, Start pauses; each straight stick push flips the choice once (held
    // or diagonal does nothing more); Action1 resumes on the first item and quits on the second.
    [Fact]
    public void PausePadSelection()
    {
        Race();
        InputDevice pad = InputManager.AttachPad();
        Movement m = Agent().GetComponent<Movement>();
        m.transform.position = At("P1Spawn");
        Engine.Frames(5);
        Action start = () => { Engine.Hold(KeyCode.JoystickButton7); Engine.Frame(); Engine.Release(KeyCode.JoystickButton7); Engine.Frame(); };
        Action<float, float> stick = (x, y) => { pad.LeftStickX.SetValue(x); pad.LeftStickY.SetValue(y); Engine.Frames(4); };
        Action action1 = () => { pad.Action1.SetValue(1); Engine.Frame(); pad.Action1.SetValue(0); Engine.Frame(); };
        Func<string> shown = () => string.Join(" ", Engine.DrawList.Where(e => e.rect.y < 800).Select(e => e.text));
        start();
        Assert.Equal(Movement.enumPlayerStates.frozen, m.enumCurrentState);
        Assert.Equal("tex:PauseSelected tex:PauseNotSelected", shown());
        stick(0, 1);
        Assert.Equal("tex:PauseNotSelected tex:PauseSelected", shown());
        stick(0, 0); stick(0.5f, -1); stick(0, 0); stick(0, -1);
        Assert.Equal("tex:PauseSelected tex:PauseNotSelected", shown());
        stick(0, 0);
        action1();
        Assert.Equal(Movement.enumPlayerStates.still, m.enumCurrentState);
        Assert.Equal("", shown());
        start(); start();
        Assert.Equal(Movement.enumPlayerStates.still, m.enumCurrentState);
        start(); stick(0, 1); action1();
        Assert.True(Engine.QuitRequested);
    }

    // Job 16: Tab shows the owner's debug panel; N toggles normalize; Move To End moves the player
    // to the finish; Tab hides the panel.
    [Fact]
    public void Job16_DebugPanel()
    {
        Race();
        GameObject p = Agent();
        p.transform.position = At("P1Spawn");
        Engine.Frames(3);
        Engine.Hold(KeyCode.Tab); Engine.Frame(); Engine.Release(KeyCode.Tab); Engine.Frame();
        Assert.Contains(Engine.DrawList, e => e.kind == "Box" && e.text == "\"Debug\"");
        Engine.Hold(KeyCode.N); Engine.Frame(); Engine.Release(KeyCode.N); Engine.Frame();
        Assert.True(p.GetComponent<Movement>().isNormalizing);
        Assert.Contains(Engine.DrawList, e => e.text == "\"Normalize: True\"");
        Engine.Hold(KeyCode.N); Engine.Frame(); Engine.Release(KeyCode.N); Engine.Frame();
        Assert.False(p.GetComponent<Movement>().isNormalizing);
        Assert.True(Engine.Click("Move To End")); Engine.Frame();
        Assert.Equal(Builders.MoveToEnd, p.transform.position);
        Engine.Frames(3);
        Assert.True(p.GetComponent<Movement>().hasFinished);
        Engine.Hold(KeyCode.Tab); Engine.Frame(); Engine.Release(KeyCode.Tab); Engine.Frame();
        Assert.DoesNotContain(Engine.DrawList, e => e.text == "\"Debug\"");
    }

    // Rule (job 16): another player's copy ignores Tab; N does nothing while the panel is hidden.
    [Fact]
    public void DebugPanelOnlyForTheOwner()
    {
        Network.InitializeServer(3, 25000, false);
        NetworkPlayer other = Engine.AddRemotePlayer();
        GameObject copy = Agent();
        foreach (NetworkView v in copy.GetComponents<NetworkView>()) v.owner = other;
        Engine.Frames(2);
        Engine.Hold(KeyCode.Tab); Engine.Frame(); Engine.Release(KeyCode.Tab); Engine.Frame();
        Engine.Hold(KeyCode.N); Engine.Frame(); Engine.Release(KeyCode.N); Engine.Frame();
        Assert.False(copy.GetComponent<Debug_UI>().display);
        Assert.False(copy.GetComponent<Movement>().isNormalizing);
        Assert.DoesNotContain(Engine.DrawList, e => e.text == "\"Debug\"");
    }

    // Job 20: the light flashes 0..6 at 20 a second; the outline object gets its own material
    // with the outline shader and blue emission; the colour camera sums its own frame (a 96 x 54
    // view of (0.25, 0.5, 0.75)), though the player's camera renders after it.
    [Fact]
    public void Job20_LightsAndColour()
    {
        Race();
        Agent().transform.position = At("P1Spawn");
        Engine.Frames(29);   // t = 0.5 s: 10 pinged back to 2
        Assert.Equal(2f, GameObject.Find("FlashingLight").GetComponent<Light>().intensity, 2);
        Renderer r = GameObject.Find("EmissiveObject").renderer;
        Assert.Equal("Outline (Instance)", r.sharedMaterial.name);
        Assert.Equal("edsOutline", r.sharedMaterial.shader.name);
        Assert.Equal(Color.blue, r.sharedMaterial.GetColor("_Emissive"));
        ColorCamera cc = GameObject.Find("ColorCamera").GetComponent<ColorCamera>();
        Assert.Equal(new[] { 1296f, 2592f, 3888f }, new[] { cc.Red, cc.Green, cc.Blue }.Select(v => (float)Math.Round(v)));
        NoException();
    }
}
