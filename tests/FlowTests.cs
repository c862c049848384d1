// The game's flow (intro, menu, lobby, loading, start, finish), its music, network state and
// localization, driven from the start's levels and prefabs as the program plays them.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FlowTests : World
{
    static NetworkManager Nm() { return GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>(); }
    static string Music() { string s; return AkSoundEngine.Switches.TryGetValue("WwiseGlobal/MUSIC", out s) ? s : null; }
    static bool Shown(string text) { return Engine.DrawList.Any(e => e.text == "\"" + text + "\""); }
    static void Click(string text, int frames = 2) { Assert.True(Engine.Click(text), "no button " + text); Engine.Frames(frames); }
    // Main menu -> Host Game -> lobby, with the player list updated (1.5 s).
    static NetworkManager Host() { Load("MainMenu"); Engine.Frame(); Click("Host Game", 100); return Nm(); }
    // The host alone picks the Agent; the loading screen loads the race after 3 s.
    static GameObject Race() { Host(); Click("Start Pick"); Click("Agent", 185); return GameObject.Find("Player_Agent(Clone)"); }
    // A remote player joins and its PlayerNetworkManager, numbered n, appears on the server.
    static PlayerNetworkManager RemotePnm(int n)
    {
        GameObject go = (GameObject)Network.Instantiate(Resources.Load("PlayerNetworkManager"), Vector3.zero, Quaternion.identity, 3);
        go.networkView.owner = Engine.AddRemotePlayer();
        go.GetComponent<PlayerNetworkManager>().intCurrentPlayerNumber = n;
        return go.GetComponent<PlayerNetworkManager>();
    }
    static void ShareView(GameObject copy, GameObject owner, NetworkPlayer remote)
    {
        NetworkView[] mine = owner.GetComponents<NetworkView>(), theirs = copy.GetComponents<NetworkView>();
        for (int i = 0; i < theirs.Length; i++) { theirs[i].owner = remote; theirs[i].viewID = mine[i].viewID; }
    }

    // Job 1: the movie ends into MainMenu with MENU music; click, Escape, Return or pad Action1 skip it.
    [Fact]
    public void IntroPlaysThenMainMenuWithMenuMusic()
    {
        Load("Animatic");
        Engine.Frames(355);
        Assert.Equal("Animatic", Application.loadedLevelName);
        Assert.Equal("ANIMATION", Music());
        Engine.Frames(10);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal("MENU", Music());
        InputDevice pad = InputManager.AttachPad();
        foreach (KeyCode key in new[] { KeyCode.Mouse0, KeyCode.Escape, KeyCode.Return, KeyCode.None })
        {
            Load("Animatic");
            Engine.Frames(10);
            AkSoundEngine.Switches.Clear();
            if (key == KeyCode.None) pad.Action1.SetValue(1); else Engine.Hold(key);
            Engine.Frames(2);
            Engine.Release(key); pad.Action1.SetValue(0);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal("MENU", Music());
        }
        NoException();
    }

    // Job 2: options set the volumes GameplayMusic reads; Host Game makes this peer the server and
    // player 1 and loads the lobby.
    [Fact]
    public void MainMenuOptionsAndHostGame()
    {
        Load("MainMenu");
        Engine.Frame();
        Click("Options");
        GUIEntry[] sliders = Engine.DrawList.Where(e => e.kind == "Slider").ToArray();
        Engine.ClickAt(sliders[0].rect.x + sliders[0].rect.width / 4, sliders[0].rect.y + 1); Engine.Frame();
        Engine.ClickAt(sliders[1].rect.x + sliders[1].rect.width * 3 / 4, sliders[1].rect.y + 1); Engine.Frame();
        Click("Back");
        GameplayMusic music = GameObject.Find("WwiseGlobal").GetComponent<GameplayMusic>();
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        Assert.Equal(25f, (float)typeof(GameplayMusic).GetField("musicVolume", flags).GetValue(music), 3);
        Assert.Equal(75f, (float)typeof(GameplayMusic).GetField("soundVolume", flags).GetValue(music), 3);

        Click("Host Game");
        Assert.True(Network.isServer);
        Assert.Equal("lobbyScene", Application.loadedLevelName);
        PlayerNetworkManager me = GameObject.Find("PlayerNetworkManagerP1").GetComponent<PlayerNetworkManager>();
        Assert.Equal(PlayerNetworkManager.colPlayer.Player1, me.colCurrentPlayer);
        Assert.True(me.networkView.isMine);
        Assert.Equal(1, Nm().intAmountOfPlayers);
        NoException();
    }

    // Job 2, join: Join Game connects to another copy of the start that hosts; this copy becomes
    // player 2 and the host's lobby loads here, with both players listed.
    [Fact]
    public void JoinGameMakesThisCopyPlayerTwoInTheHostsLobby()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Example.dll")
            { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true };
        using (Process host = Process.Start(start))
        using (ManualResetEventSlim hosting = new ManualResetEventSlim())
        {
            host.OutputDataReceived += (o, e) => { if (e.Data != null && e.Data.Contains("> sleep")) hosting.Set(); };
            host.BeginOutputReadLine();
            host.StandardInput.WriteLine("hold Return 1\nwait 1\nclick Host Game\nsleep 30\nquit");
            try
            {
                Assert.True(hosting.Wait(30000), "the host copy did not host");
                Load("MainMenu");
                Engine.Frame();
                Click("Join Game", 1);
                PlayerNetworkManager me = null;
                for (int i = 0; i < 600 && !(me != null && Shown("Player 2: Undefined")); i++)
                {
                    Engine.Frame();
                    GameObject go = GameObject.Find("PlayerNetworkManagerP2");
                    me = go == null ? null : go.GetComponent<PlayerNetworkManager>();
                }
                Assert.True(Network.isClient);
                Assert.Equal("lobbyScene", Application.loadedLevelName);
                Assert.True(me.networkView.isMine);
                Assert.Equal(2, me.intCurrentPlayerNumber);
                Assert.True(Shown("Player 1: Undefined") && Shown("Player 2: Undefined"));
                Assert.False(Shown("Start Pick"));       // only the host opens the pick
                NoException();
            }
            finally { Network.Disconnect(); host.Kill(); }
        }
    }

    // Job 3: players listed; the host opens the pick and picks on its turn; a picked character is
    // marked taken; picks reach playerList; all picked, the host starts the game.
    [Fact]
    public void LobbyPickInTurnThenGameStarts()
    {
        NetworkManager nm = Host();
        Engine.AddRemotePlayer();
        Engine.Frames(100);
        Assert.True(Shown("Player 1: Undefined") && Shown("Player 2: Undefined"));
        Assert.False(Shown("Agent"));
        Click("Start Pick");
        Assert.True(Shown("Player 1 is picking") && Shown("Agent") && Shown("Bounty Hunter"));
        Click("Agent");
        Assert.True(Shown("Player 1: Agent") && Shown("Player 2: Undefined"));   // each pick shows as made
        Assert.True(nm.blnAgentPicked);
        Assert.Equal(1, nm.intAgentID);
        Assert.True(Shown("Player 2 is picking"));
        Assert.False(Shown("Reporter"));          // not the host's turn
        Assert.Equal("lobbyScene", Application.loadedLevelName);
        nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, 1);   // player 2's pick reaches the server
        Engine.Frames(2);
        Assert.Equal(PlayersConnectedList.colCharacter.Agent, nm.playerList[0].colCurrentCharacter);
        Assert.Equal(2, nm.intReporterID);
        Assert.Equal(1, nm.intGameInSession);
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        NoException();
    }

    // Job 4: background, animated frame, "Loading" and one tip; the race level loads after 3 s.
    [Fact]
    public void LoadingScreenThenRaceAfterThreeSeconds()
    {
        Host(); Click("Start Pick"); Click("Agent", 3);
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        LoadingScreen ls = GameObject.Find("LoadingScreen").GetComponent<LoadingScreen>();
        Assert.Equal("tex:LoadingBackground", Engine.DrawList[0].text);
        Assert.StartsWith("tex:LoadingFrame", Engine.DrawList[1].text);
        Assert.True(Shown("Loading"));
        Assert.Single(Engine.DrawList, e => ls.tips.Any(t => e.text == "\"" + t + "\""));
        string frame = Engine.DrawList[1].text;
        Engine.Frames(20);
        Assert.NotEqual(frame, Engine.DrawList[1].text);
        Engine.Frames(150);
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        Engine.Frames(15);
        Assert.Equal("MERFSOE_Prototype_Level", Application.loadedLevelName);
        NoException();
    }

    // Job 5: the owner spawns at P1Spawn and gets its slot; the countdown frees the frozen player.
    [Fact]
    public void SpawnAtSpawnPointThenCountdownReleases()
    {
        GameObject player = Race();
        Engine.Frame();
        Assert.Equal(GameObject.Find("P1Spawn").transform.position, player.transform.position);
        PlayerManager pm = player.GetComponent<PlayerManager>();
        Assert.Equal(PlayerManager.colPlayer.Player1, pm.colCurrentPlayer);
        Assert.Equal(PlayerManager.colPlayerIsMine.MyPlayer, pm.colCurrentPlayerIsMine);
        Movement mv = player.GetComponent<Movement>();
        Assert.Equal(Movement.enumPlayerStates.frozen, mv.enumCurrentState);
        Assert.True(Shown("3"));
        Engine.Frames(150);
        Assert.Equal(Movement.enumPlayerStates.frozen, mv.enumCurrentState);
        Engine.Frames(40);
        Assert.True(NetworkManager.gblnGameStarted);
        Assert.NotEqual(Movement.enumPlayerStates.frozen, mv.enumCurrentState);
        Assert.False(Nm().GetComponent<Countdown>().enabled);
        NoException();
    }

    // Job 13: over the line the player freezes, first place multiplies the score, win music, the
    // scoreboard offers Main Menu and Quit; Main Menu disconnects and returns to MainMenu.
    [Fact]
    public void FinishScoreboardThenMainMenu()
    {
        GameObject player = Race();
        Engine.Frames(200);
        player.GetComponent<PlayerManager>().intScore = 7;
        player.transform.position = Builders.MoveToEnd;
        Engine.Frames(3);
        Assert.Equal(Movement.enumPlayerStates.frozen, player.GetComponent<Movement>().enumCurrentState);
        Assert.Equal(9, player.GetComponent<PlayerManager>().intScore);
        Assert.Equal("NEXUS", Music());
        Assert.True(Shown("Main Menu") && Shown("Quit") && Shown("Your Score: 9") && Shown("Player 1: 9"));
        Click("Main Menu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.Null(GameObject.FindGameObjectWithTag("NetworkManager"));
        Assert.Null(GameObject.Find("PlayerNetworkManagerP1"));
        Assert.Equal("MENU", Music());
        NoException();
    }

    // Job 17: GameplayMusic sets ANIMATION, MENU, RACELOOP and NEXUS by level and state.
    [Fact]
    public void MusicFollowsLevelAndState()
    {
        Load("Animatic");
        Engine.Frame();
        Assert.Equal("ANIMATION", Music());
        Assert.Contains("Wwise PostEvent \"PLAY_MUSIC_SWITCH\" on WwiseGlobal", Engine.Lines);
        Load("MainMenu");
        Assert.Equal("MENU", Music());
        GameObject player = Race();
        Engine.Frame();
        Assert.Equal("RACELOOP", Music());
        player.transform.position = Builders.MoveToEnd;
        Engine.Frames(3);
        Assert.Equal("NEXUS", Music());
        Click("Main Menu", 3);
        Assert.Equal("MENU", Music());
        Assert.False(GameObject.Find("WwiseGlobal").GetComponent<GameplayMusic>().hasWon);
        NoException();
    }

    // Job 18: the owner's position and score reach a copy; a join in session is refused; a leaving
    // player's objects go.
    [Fact]
    public void NetworkStateJoinRefusedAndLeaverRemoved()
    {
        NetworkManager nm = Host();
        NetworkPlayer remote = Engine.AddRemotePlayer();
        Engine.Frames(100);
        Click("Start Pick");
        Click("Agent");
        nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, 1);
        Engine.Frames(190);
        GameObject mine = GameObject.Find("Player_Agent(Clone)");
        GameObject copy = (GameObject)Object.Instantiate(Resources.Load("ScreenshotCam"), mine.transform.position + Vector3.up * 3, Quaternion.identity);
        ShareView(copy, mine, remote);
        mine.GetComponent<PlayerManager>().intScore = 12;
        Engine.Frames(60);
        Assert.Equal(12, copy.GetComponent<PlayerManager>().intScore);
        Assert.True(Vector3.Distance(mine.transform.position, copy.transform.position) < 0.01f);

        Engine.AddRemotePlayer();
        Assert.Single(Network.connections);
        Engine.DropRemotePlayer(int.Parse(remote.ToString()));
        Engine.Frame();
        Assert.True(copy == null);
        Assert.True(mine != null);
        NoException();
    }

    // Job 19: Read gives the current language's text, and empty for an unknown key.
    [Fact]
    public void LocalizeReadsCurrentLanguage()
    {
        Race();
        Localize loc = GameObject.Find("Localize").GetComponent<Localize>();
        Assert.Equal("Main Menu", loc.Read("Main Menu"));
        loc.currentLang = Localize.Language.Spanish;
        Assert.Equal("Cargando", loc.Read("Loading"));
        Assert.Equal("", loc.Read("NoSuchKey"));
        NoException();
    }

    // Rule: picking ends only once the turn counter passes the player count; each player's
    // PlayerNetworkManager character maps to the same PlayersConnectedList character.
    [Fact]
    public void PickingEndsPastPlayerCountAndCharactersMap()
    {
        NetworkManager nm = Host();
        PlayerNetworkManager[] others = { RemotePnm(2), RemotePnm(3), RemotePnm(4) };
        Engine.Frames(100);
        Assert.Equal(4, nm.intAmountOfPlayers);
        Click("Start Pick");
        Click("Agent");
        for (int k = 0; k < 3; k++)
        {
            Assert.True(nm.blnPickingCharacters && !nm.blnHasPickedCharacters);
            others[k].networkView.RPC("UpdateCharacter", RPCMode.All, k + 2);       // the owner's pick reaches its copy
            nm.networkView.RPC("UpdateCharacterList", RPCMode.Server, k + 1);        // and the server's list
            Engine.Frame();
        }
        Assert.True(!nm.blnPickingCharacters && nm.blnHasPickedCharacters);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { nm.intAgentID, nm.intReporterID, nm.intAlienID, nm.intBountyHunterID });
        Assert.Equal(new[] { PlayersConnectedList.colCharacter.Agent, PlayersConnectedList.colCharacter.Reporter, PlayersConnectedList.colCharacter.Alien, PlayersConnectedList.colCharacter.BountyHunter },
            nm.playerList.Select(p => p.colCurrentCharacter).ToArray());
        NoException();
    }

    // Rule: a PlayerNetworkManager's number 1-4 gives its slot and name; another number changes neither.
    [Fact]
    public void PlayerNumberGivesSlotAndName()
    {
        Host();
        PlayerNetworkManager four = RemotePnm(4), five = RemotePnm(5), none = RemotePnm(0);
        Engine.Frames(2);
        Assert.Equal("PlayerNetworkManagerP4", four.name);
        Assert.Equal(PlayerNetworkManager.colPlayer.Player4, four.colCurrentPlayer);
        foreach (PlayerNetworkManager p in new[] { five, none })
        {
            Assert.Equal("PlayerNetworkManager(Clone)", p.name);
            Assert.Equal(PlayerNetworkManager.colPlayer.Undefined, p.colCurrentPlayer);
        }
        NoException();
    }

    // Rule: a copy owned by another player eases a sixth of the way a frame toward the position and
    // rotation its owner wrote, and takes the owner's score as it is; the owner's own object stays.
    [Fact]
    public void RemoteCopyEasesTowardOwnersState()
    {
        Host();
        GameObject owner = (GameObject)Network.Instantiate(Resources.Load("ScreenshotCam"), Vector3.zero, Quaternion.Euler(0, 90, 0), 2);
        owner.GetComponent<PlayerManager>().intScore = 5;
        GameObject copy = (GameObject)Object.Instantiate(Resources.Load("ScreenshotCam"), new Vector3(6, 0, 0), Quaternion.identity);
        ShareView(copy, owner, Engine.AddRemotePlayer());
        Engine.Frame();
        Assert.Equal(new Vector3(6, 0, 0), copy.transform.position);
        Assert.Equal(5, copy.GetComponent<PlayerManager>().intScore);
        owner.transform.position = new Vector3(0, 0, 3);
        Engine.Frame();
        Assert.Equal(new Vector3(5, 0, 0), copy.transform.position);
        Assert.Equal(Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 90, 0), 1f / 6).eulerAngles.y, copy.transform.rotation.eulerAngles.y, 2);
        Assert.Equal(new Vector3(0, 0, 3), owner.transform.position);
        copy.GetComponent<PlayerManager>().intScore = 50;
        Engine.Frame();
        Assert.Equal(5, copy.GetComponent<PlayerManager>().intScore);
        NoException();
    }

    // Rule (jobs 8, 9 in a network game): the laser stun finds a player who spawned after the
    // stunner; another player's copy on the boost pad posts the boost but runs no boost here.
    [Fact]
    public void NetworkGameStunFindsLaterPlayerAndCopiesDoNotBoost()
    {
        GameObject mine = Race();
        Engine.Frames(200);
        NetworkPlayer remote = Engine.AddRemotePlayer();
        GameObject copy = (GameObject)Object.Instantiate(Resources.Load("Character Models/Player_Reporter"), mine.transform.position + Vector3.forward * 5, Quaternion.identity);
        foreach (NetworkView v in copy.GetComponentsInChildren<NetworkView>()) v.owner = remote;
        Engine.Frame();
        mine.GetComponent<PlayerPowerup>().enumSelectedObject = PlayerPowerup.enumPowerups.laserstun;
        Engine.Hold(KeyCode.E); Engine.Frame(); Engine.Release(KeyCode.E);
        Assert.Contains(Engine.Lines, l => l.StartsWith("Player_Reporter(Clone) hit at"));
        Engine.Lines.Clear();
        copy.transform.position = GameObject.Find("BoostPad").transform.position;
        Engine.Frames(2);
        Assert.Contains("Boosting", Engine.Lines);
        NoException();
    }

    // Rule: with a key listed twice, Read gives the last entry.
    [Fact]
    public void LocalizeRepeatedKeyGivesLastEntry()
    {
        Race();
        Localize loc = GameObject.Find("Localize").GetComponent<Localize>();
        loc.StringKey.Add("Quit"); loc.English.Add("Leave"); loc.Spanish.Add("Irse");
        Assert.Equal("Leave", loc.Read("Quit"));
        loc.currentLang = Localize.Language.Spanish;
        Assert.Equal("Irse", loc.Read("Quit"));
    }

    // Rule: places 1-4 multiply the score by 1.4, 1.3, 1.2, 1.1, truncated; from the 5th on, none;
    // a player entering again takes no second place.
    [Fact]
    public void FinishPlacesMultiplyAndTruncate()
    {
        Race();
        Engine.Frames(200);
        Vector3 away = GameObject.Find("P1Spawn").transform.position;
        int[] scores = new int[5];
        GameObject first = null;
        for (int i = 0; i < 5; i++)
        {
            GameObject runner = (GameObject)Network.Instantiate(Resources.Load("Character Models/Player_Agent"), Builders.MoveToEnd, Quaternion.identity, 2);
            runner.GetComponent<PlayerManager>().intScore = 13;
            first = first ?? runner;
            Engine.Frames(3);
            runner.transform.position = away + Vector3.right * (3 + 2 * i);
            Engine.Frame();
            scores[i] = runner.GetComponent<PlayerManager>().intScore;
        }
        Assert.Equal(new[] { 18, 16, 15, 14, 13 }, scores);
        first.transform.position = Builders.MoveToEnd;   // the first one enters again
        Engine.Frames(3);
        Assert.Equal(5, GameObject.Find("FinishLine").GetComponent<FinishLineManager>().intPlayersCross);
        NoException();
    }

    // Rule: on a pad the scoreboard's stick toggles Main Menu / Quit once a push (dead zone 0.19,
    // a sideways push ignored) and Action1 confirms, only after the finish.
    [Fact]
    public void FinishPadSelectsAndConfirms()
    {
        InputDevice pad = InputManager.AttachPad();
        GameObject player = Race();
        FinishLine fl = player.GetComponent<FinishLine>();
        pad.Action1.SetValue(1); Engine.Frames(2); pad.Action1.SetValue(0);
        Assert.False(Engine.QuitRequested);
        Assert.Equal("MERFSOE_Prototype_Level", Application.loadedLevelName);
        Engine.Frames(200);
        player.transform.position = Builders.MoveToEnd;
        Engine.Frames(3);
        Assert.True(fl.m_usingController && Shown("Main Menu") && Shown("Quit"));
        float[][] pushes = { new[] { 0f, 0.19f }, new[] { 0f, 1f }, new[] { 0f, 1f }, new[] { 0f, 0f }, new[] { 0.5f, -1f }, new[] { 0f, 0f }, new[] { 0f, -1f }, new[] { 0f, 0f }, new[] { 0f, 1f } };
        int[] expected = { 0, 1, 1, 1, 1, 1, 0, 0, 1 };
        for (int i = 0; i < pushes.Length; i++)
        {
            pad.LeftStickX.SetValue(pushes[i][0]); pad.LeftStickY.SetValue(pushes[i][1]);
            Engine.Frame();
            Assert.Equal(expected[i], fl.intCurrentScore);
        }
        pad.Action1.SetValue(1);
        Engine.Frame();
        Assert.True(Engine.QuitRequested);
    }
}
