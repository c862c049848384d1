// Jobs 6 to 10 (run and jump, gravity switch, boost, stun, power-ups) and the rules they rest on:
// Movement's reversed axes and speed cap, Gravity's phases, TextureReader's colour match, Lasers'
// path and FPSCamera's clamp. Runners are the Agent prefab outside a network game.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using State = Movement.enumPlayerStates;

public class RunnerTests : World
{
    public RunnerTests() { NetworkManager.gblnGameStarted = true; }

    static GameObject Spawn(Vector3 at)
    {
        return (GameObject)Object.Instantiate(Resources.Load("Character Models/Player_Agent"), at, Quaternion.identity);
    }
    // A point in the spawn lane of the race level, d before a piece of the track.
    static Vector3 Before(string piece, float d)
    {
        Vector3 s = GameObject.Find("P1Spawn").transform.position;
        return new Vector3(s.x, s.y, GameObject.Find(piece).transform.position.z - d);
    }
    static bool Until(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++) Engine.Frame();
        return done();
    }
    static void Press(KeyCode key) { Engine.Hold(key); Engine.Frame(); Engine.Release(key); }
    static bool Posted(string e) { return Engine.Lines.Contains("Wwise PostEvent \"" + e + "\" on Player_Agent(Clone)"); }
    static void Floor() { Builders.Obj("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), Builders.Col.Solid); }

    // Job 6: W runs (drag 0.966, speed levels off near 6.8), the metal zone swaps the footstep
    // loop, the camera bobs and the wall rig pushes it off the wall; released, still (drag 0.9);
    // Space jumps.
    [Fact]
    public void Job6_RunFootstepsCameraAndJump()
    {
        Load("MERFSOE_Prototype_Level");
        GameObject p = Spawn(Before("Audio_Trigger_Footstep", 10));
        Movement m = p.GetComponent<Movement>();
        Transform cam = p.transform.Find("Main Camera");
        Engine.Frame();
        Engine.Lines.Clear();
        Engine.Hold(KeyCode.W);
        Assert.True(Until(() => m.currentSoundMaterial == Movement.SoundMaterialState.Metal));
        Assert.Equal(State.running, m.enumCurrentState);
        Assert.Equal(0.966f, m.fltDrag);
        Assert.True(Posted("PLAY_FS_CONCRETE"));
        float low = 9, high = 0;
        Assert.True(Until(() => { low = Math.Min(low, cam.localPosition.y); high = Math.Max(high, cam.localPosition.y);
                                  return m.currentSoundMaterial == Movement.SoundMaterialState.Sand; }));
        Engine.Release(KeyCode.W);
        Assert.Equal("Wwise PostEvent \"PLAY_FS_SAND\" on Player_Agent(Clone)", Engine.Lines.Last());
        Assert.Equal(6.8f, p.rigidbody.velocity.z, 1);
        Assert.InRange(low, 1.819f, 1.85f);
        Assert.InRange(high, 2.15f, 2.181f);
        Assert.InRange(cam.localPosition.x, 0.15f, 0.3f);
        Assert.Equal("Untagged", p.GetComponentInChildren<FootstepRaycast>().floorTag);
        Assert.True(Until(() => m.enumCurrentState == State.still));
        Assert.Equal(0.9f, m.fltDrag);
        Engine.Frames(60);
        Press(KeyCode.Space);
        Assert.True(Until(() => m.enumCurrentState == State.inAir, 5));
        Assert.InRange(p.rigidbody.velocity.y, 9.5f, 9.9f);
        Engine.Frames(2);
        Assert.True(Posted("PLAY_JUMP_SAND"));
        NoException();
    }

    // Job 6, pad: the left stick runs past the 0.19 dead zone (drag left at 0.98), the right stick
    // turns the body and tilts the camera, Action1 jumps.
    [Fact]
    public void Job6_PadRunsTurnsLooksAndJumps()
    {
        var pad = InControl.InputManager.AttachPad();
        Floor();
        GameObject p = Spawn(new Vector3(0, 1, 0));
        Movement m = p.GetComponent<Movement>();
        Transform cam = p.transform.Find("Main Camera");
        pad.LeftStickY.SetValue(0.15f);
        Engine.Frames(10);
        Assert.Equal(State.still, m.enumCurrentState);
        Assert.Equal(0f, p.transform.position.z, 3);
        pad.LeftStickY.SetValue(1f);
        Engine.Frames(30);
        Assert.Equal(State.running, m.enumCurrentState);
        Assert.True(p.rigidbody.velocity.z > 3f);
        Assert.Equal(0.98f, m.fltDrag);
        m.forwardRev = true;
        Engine.Frames(60);
        Assert.True(p.rigidbody.velocity.z < -3f);
        pad.RightStickX.SetValue(1f);
        pad.RightStickY.SetValue(1f);
        Engine.Frames(2);
        Assert.Equal(30f, p.transform.eulerAngles.y, 2);
        Assert.Equal(356f, cam.localEulerAngles.x, 2);
        pad.Action1.SetValue(1f);
        Engine.Frames(2);
        Assert.Equal(State.inAir, m.enumCurrentState);
        Assert.True(p.rigidbody.velocity.y > 9f);
    }

    // Job 7: running past the race's coloured surface turns gravity to -x, slows the runner to
    // rest, re-aims it with the surface's velocity (6, -1, 0) as (-1, 0, 6), stands it on the wall
    // and stops colliding with that surface.
    [Fact]
    public void Job7_GravitySurfaceSwitchesGravity()
    {
        Load("MERFSOE_Prototype_Level");
        GameObject surface = GameObject.Find("GravitySurface");
        GameObject p = Spawn(GameObject.Find("P1Spawn").transform.position);
        Movement m = p.GetComponent<Movement>();
        Gravity g = p.GetComponent<Gravity>();
        Engine.Hold(KeyCode.W);
        Assert.True(Until(() => g.vctCurrentGravityDirection == Vector3.left));
        Assert.Equal(State.changingGravity_Decelerate, m.enumCurrentState);
        Assert.True(m.moveDisabled);
        Assert.True(Posted("PLAY_GRAVITY_SWITCH"));
        Assert.Equal(surface.transform, p.GetComponent<IgnoringScript>().trnsfrmGravityTriggerIgnore);
        Assert.True(Until(() => m.enumCurrentState == State.changingGravity_Accelerate));
        Assert.True(p.rigidbody.velocity == Vector3.zero);
        Engine.Frames(2);
        Assert.True(p.rigidbody.velocity == new Vector3(-1, 0, 6));
        Assert.True(Until(() => !m.moveDisabled));
        Assert.True(p.transform.up == Vector3.right && p.transform.forward == Vector3.forward);
        Engine.Frames(60);
        Assert.Equal(State.running, m.enumCurrentState);
        Assert.Equal(GameObject.Find("Wall").transform.position.x + 1.5f, p.transform.position.x, 2);
    }

    // Job 8: the boost pad raises speed to 300 and acceleration to 24 and widens the view to 90,
    // all back to 250, 12 and 60 after the 2 s duration; further on, the BoostZone boosts again.
    [Fact]
    public void Job8_BoostPadAndBoostZone()
    {
        Load("MERFSOE_Prototype_Level");
        GameObject p = Spawn(Before("BoostPad", 4));
        Movement m = p.GetComponent<Movement>();
        Boost b = p.GetComponent<Boost>();
        Camera cam = p.transform.Find("Main Camera").camera;
        Engine.Hold(KeyCode.W);
        Assert.True(Until(() => b.currentBoostState == Boost.BoostState.Boosting));
        float start = Time.time;
        Assert.Equal(300f, m.fltMovementSpeed);
        Assert.Equal(24f, m.fltAcceleration);
        Assert.True(Posted("PLAY_SPEED_BOOSTS"));
        Engine.Frames(45);
        Assert.Equal(90f, cam.fieldOfView);
        Assert.True(Until(() => b.currentBoostState == Boost.BoostState.notBoosting));
        Assert.InRange(Time.time - start, 1.95f, 2.05f);
        Assert.Equal(250f, m.fltMovementSpeed);
        Assert.Equal(12f, m.fltAcceleration);
        Assert.Equal(60f, cam.fieldOfView);
        Assert.True(Until(() => b.currentBoostState == Boost.BoostState.Boosting));
        Assert.InRange(p.transform.position.z - GameObject.Find("BoostZone").transform.position.z, -1.5f, 0f);
        Assert.Equal(300f, m.fltMovementSpeed);
    }

    // Job 8, Boost.StartBoost (the special artifact's boost): speed 300 and acceleration 24 for a
    // fixed 2 s, the view left as it is, then the normal values and the still state.
    [Fact]
    public void Job8_StartBoostFromSpecialArtifact()
    {
        Load("MERFSOE_Prototype_Level");
        GameObject p = Spawn(Before("SpecialArtifact", 3));
        Movement m = p.GetComponent<Movement>();
        Engine.Hold(KeyCode.W);
        Assert.True(Until(() => m.fltMovementSpeed == 300f));
        Engine.Release(KeyCode.W);
        float start = Time.time;
        Assert.Equal(24f, m.fltAcceleration);
        Assert.Equal(Boost.BoostState.notBoosting, p.GetComponent<Boost>().currentBoostState);
        Assert.Equal(60f, p.transform.Find("Main Camera").camera.fieldOfView);
        Assert.True(Until(() => m.fltMovementSpeed == 250f));
        Assert.InRange(Time.time - start, 1.95f, 2.05f);
        Assert.Equal(12f, m.fltAcceleration);
        Assert.Equal(State.still, m.enumCurrentState);
    }

    // Job 9: the stun trigger freezes the runner and pushes it 3 back over 1 s; the laser's line
    // ends on a runner in its path, which it stuns; the stun block stuns on a blunt hit; a stun
    // pushed into a crate ends 2 back.
    [Fact]
    public void Job9_StunTriggerLaserAndBluntHit()
    {
        Load("MERFSOE_Prototype_Level");
        GameObject laser = GameObject.Find("Laser");
        GameObject p = Spawn(Before("StunTrigger", 3));
        GameObject q = Spawn(Before("StunBlock", 2.9f));
        GameObject r = Spawn(Before("Laser", 0));
        Movement m = p.GetComponent<Movement>(), n = q.GetComponent<Movement>();
        Engine.Frames(3);
        Assert.Equal(State.frozen, r.GetComponent<Movement>().enumCurrentState);
        Assert.Contains("HIT PLAYER", Engine.Lines);
        Vector3[] line = laser.GetComponent<LineRenderer>().Positions;
        Assert.Equal(2, line.Length);
        Assert.True(line[0] == laser.transform.position);
        Assert.True(line[1] == new Vector3(laser.transform.position.x, r.transform.position.y + 1, laser.transform.position.z));
        bool blunt = false;
        Engine.Hold(KeyCode.W);
        Assert.True(Until(() => (blunt |= n.enumCurrentState == State.frozen) && m.enumCurrentState == State.frozen));
        Engine.Release(KeyCode.W);
        float z = p.transform.position.z;
        Engine.Frames(30);
        Assert.Equal(z - 1.5f, p.transform.position.z, 1);
        Assert.True(blunt);
        Assert.True(Until(() => m.enumCurrentState == State.still, 40));
        Assert.Equal(z - 3f, p.transform.position.z, 1);
        Assert.Contains("End Stunt", Engine.Lines);
        z = p.transform.position.z;
        Builders.Obj("Crate", p.transform.position - new Vector3(0, 0, 2.5f), new Vector3(4, 4, 1), Builders.Col.Solid);
        m.ActivatePlayerStun();   // pushed back into a crate: the stun ends 2 back
        Assert.True(Until(() => m.enumCurrentState == State.still, 70));
        Assert.Equal(z - 2f, p.transform.position.z, 1);
    }

    // Job 9, power-up: E with the laser stun stuns the nearest player ahead (not one further
    // ahead); with a crate in the way, or nobody ahead, nobody.
    [Fact]
    public void Job9_LaserStunPowerUpHitsNearestPlayerAhead()
    {
        Floor();
        GameObject a = Spawn(new Vector3(0, 1, 0));
        GameObject b = Spawn(new Vector3(0, 1, 8));
        GameObject c = Spawn(new Vector3(0, 1, 14));
        Action pickup = () => Builders.Obj("PowerUp", new Vector3(0, 1, 0), new Vector3(2, 2, 1), Builders.Col.Trigger)
            .AddComponent<CollectPowerUp>().currentType = PlayerPowerup.enumPowerups.laserstun;
        pickup();
        Engine.Frames(5);
        Assert.Equal(PlayerPowerup.enumPowerups.laserstun, a.GetComponent<PlayerPowerup>().enumSelectedObject);
        Press(KeyCode.E);
        Assert.Equal(State.frozen, b.GetComponent<Movement>().enumCurrentState);
        Assert.Equal(State.still, c.GetComponent<Movement>().enumCurrentState);
        Assert.Equal(PlayerPowerup.enumPowerups.noPowerup, a.GetComponent<PlayerPowerup>().enumSelectedObject);
        Engine.Frames(80);
        Builders.Obj("Crate", new Vector3(0, 1, 2.5f), new Vector3(2, 2, 0.2f), Builders.Col.Solid);
        pickup();
        Engine.Frames(5);
        Press(KeyCode.E);
        Assert.Equal(State.still, b.GetComponent<Movement>().enumCurrentState);
        Assert.Contains("Player_Agent(Clone) blocked by Crate", Engine.Lines);
        Object.Destroy(GameObject.Find("Crate"));
        a.transform.rotation = Quaternion.Euler(0, 180, 0);   // the others are behind: no target
        pickup();
        Engine.Frames(5);
        Press(KeyCode.E);
        Assert.Equal(State.still, b.GetComponent<Movement>().enumCurrentState);
        Assert.Equal(PlayerPowerup.enumPowerups.noPowerup, a.GetComponent<PlayerPowerup>().enumSelectedObject);
    }

    // Job 10: running through the race's pick-ups gives the laser stun, then the boost, each
    // pick-up vanishing; E spends the stun with nobody to hit, then the boost: speed 300, nothing
    // held.
    [Fact]
    public void Job10_PickupsGiveTheirTypeAndESpendsIt()
    {
        Load("MERFSOE_Prototype_Level");
        GameObject p = Spawn(Before("PowerUp_LaserStun", 3));
        PlayerPowerup pp = p.GetComponent<PlayerPowerup>();
        Engine.Hold(KeyCode.W);
        Assert.True(Until(() => pp.enumSelectedObject == PlayerPowerup.enumPowerups.laserstun));
        Engine.Frame();
        Assert.Null(GameObject.Find("PowerUp_LaserStun"));
        Press(KeyCode.E);   // alone in the race: the stun is spent on nobody
        Assert.Equal(PlayerPowerup.enumPowerups.noPowerup, pp.enumSelectedObject);
        Assert.True(Until(() => pp.enumSelectedObject == PlayerPowerup.enumPowerups.boost));
        Engine.Release(KeyCode.W);
        Engine.Frame();
        Assert.Null(GameObject.Find("PowerUp_Boost"));
        Assert.Equal(250f, p.GetComponent<Movement>().fltMovementSpeed);
        Press(KeyCode.E);
        Assert.Equal(PlayerPowerup.enumPowerups.noPowerup, pp.enumSelectedObject);
        Assert.Equal(300f, p.GetComponent<Movement>().fltMovementSpeed);
        Assert.Equal(Boost.BoostState.Boosting, p.GetComponent<Boost>().currentBoostState);
    }

    // Rule: a reverse flag flips one side of its axis: forwardRev sends W backwards (S stays
    // backwards), both forward flags cancel, backRev alone sends S forwards; rightRev sends D
    // left, leftRev sends A right.
    [Fact]
    public void Movement_ReverseFlags()
    {
        Floor();
        GameObject p = Spawn(new Vector3(0, 1, 0));
        Movement m = p.GetComponent<Movement>();
        Func<KeyCode, Vector3> run = key =>
        {
            Engine.Hold(key); Engine.Frames(20);
            Vector3 v = p.rigidbody.velocity;
            Engine.Release(key); Engine.Frames(40);
            return v;
        };
        m.forwardRev = true;
        Assert.True(run(KeyCode.W).z < -1f);
        Assert.True(run(KeyCode.S).z < -1f);
        m.backRev = true;
        Assert.True(run(KeyCode.W).z > 1f);
        m.forwardRev = false;
        Assert.True(run(KeyCode.S).z > 1f);
        m.rightRev = true;
        Assert.True(run(KeyCode.D).x < -1f);
        m.rightRev = false;
        m.leftRev = true;
        Assert.True(run(KeyCode.A).x > 1f);
    }

    // Rule: with isNormalizing, a planar speed over fltMovementSpeed (3 here) is held at it,
    // keeping its direction.
    [Fact]
    public void Movement_SpeedCapWithNormalize()
    {
        Floor();
        GameObject p = Spawn(new Vector3(0, 1, 0));
        Movement m = p.GetComponent<Movement>();
        m.fltMaxSpeedNorm = 3f;
        m.isNormalizing = true;
        Engine.Hold(KeyCode.W);
        Engine.Hold(KeyCode.D);
        Engine.Frames(60);
        Assert.Equal(3f, m.vctPreviousVelocity.magnitude, 4);
        Assert.True(p.rigidbody.velocity == new Vector3(3f, 0, 3f) / Mathf.Sqrt(2f));
    }

    // Rule: deceleration (fltDecelSpeed 0.5 here) halves the velocity each step until any one
    // axis is inside +-fltDecelTresh (1); acceleration then sets the target (1, 2, 3) mapped to
    // the new gravity: as it is for up and down, (y, z, x) for left and right, (x, z, y) for
    // forward and back.
    [Fact]
    public void Gravity_DecelerateThresholdAndAccelerateMapping()
    {
        GameObject p = Spawn(Vector3.zero);
        Movement m = p.GetComponent<Movement>();
        Gravity g = p.GetComponent<Gravity>();
        g.fltDecelSpeed = 0.5f;
        Vector3 fast = new Vector3(8, 8, 8), slowY = new Vector3(8, 1.5f, 8), half = new Vector3(4, 0.75f, 4);
        var cases = new[]
        {
            (Vector3.down, fast, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1, 2, 3)),
            (Vector3.up, slowY, half, new Vector3(1, 2, 3)),
            (Vector3.left, slowY, half, new Vector3(2, 3, 1)),
            (Vector3.right, slowY, half, new Vector3(2, 3, 1)),
            (Vector3.forward, slowY, half, new Vector3(1, 3, 2)),
            (Vector3.back, slowY, half, new Vector3(1, 3, 2)),
        };
        Engine.Frames(2);
        foreach (var (down, from, slowed, aimed) in cases)
        {
            Assert.True(Until(() => !g.blnIsNew));
            g.ChangeGravity(down, down.y == 0 && down.x == 0 ? Vector3.up : Vector3.forward);
            p.rigidbody.velocity = from;
            g.ResetGravity(new Vector3(1, 2, 3));
            Assert.True(Until(() => m.enumCurrentState == State.changingGravity_Accelerate));
            Assert.True(p.rigidbody.velocity == slowed);
            Engine.Frames(2);
            Assert.True(p.rigidbody.velocity == aimed, down + ": " + p.rigidbody.velocity);
        }
    }

    // Rule: only a GravityTrigger surface whose material colour is one of the six configured
    // ones (255, 51, 0) switches gravity, to its GravChanger's direction; another colour does
    // nothing; a matching surface without a GravChanger throws inside the ray check, swallowed.
    [Fact]
    public void TextureReader_ColourMatchAndMissingGravChanger()
    {
        Floor();
        Color[] colours = { new Color(1, 0.2f, 0), new Color(1, 0.5f, 0), new Color(1, 0.2f, 0) };
        Gravity[] g = new Gravity[3];
        for (int i = 0; i < 3; i++)
        {
            g[i] = Spawn(new Vector3(20 * i, 1, 0)).GetComponent<Gravity>();
            GameObject s = Builders.Obj("Surface" + i, new Vector3(20 * i + 0.75f, 1, 0), new Vector3(0.1f, 2, 2), Builders.Col.Solid, "GravityTrigger");
            s.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { color = colours[i] };
            if (i == 2) continue;
            GravChanger gc = s.AddComponent<GravChanger>();
            gc.enumGravityDirection = GravChanger.enumDirection.right;
            gc.physicalMesh = s.transform;
        }
        Engine.Frame();
        Engine.Lines.Clear();
        Engine.Frames(5);
        Assert.Equal(Vector3.right, g[0].vctCurrentGravityDirection);
        Assert.Equal(Vector3.down, g[1].vctCurrentGravityDirection);
        Assert.Equal(Vector3.down, g[2].vctCurrentGravityDirection);
        NoException();
    }

    // Rule: a laser with one reflection draws emitter to first hit and stuns only on that
    // segment; with two it also casts the bounce, draws it and stuns a player on it; a miss
    // leaves the emitter alone.
    [Fact]
    public void Lasers_PathAndReflectedSegment()
    {
        Floor();
        Builders.Obj("Mirror", new Vector3(5.5f, 2, 0), new Vector3(1, 4, 40), Builders.Col.Solid);
        Movement m = Spawn(new Vector3(2, 1, 8)).GetComponent<Movement>();
        GameObject laser = Builders.Obj("Laser", new Vector3(0, 1, 0), Vector3.one);
        laser.transform.rotation = Quaternion.Euler(0, 45, 0);
        LineRenderer line = laser.AddComponent<LineRenderer>();
        Lasers l = laser.AddComponent<Lasers>();
        l.intAmountOfReflections = 1;
        l.layersToHit = -1;
        Engine.Frames(3);
        Assert.Equal(2, line.Positions.Length);
        Assert.True(line.Positions[0] == new Vector3(0, 1, 0) && line.Positions[1] == new Vector3(5, 1, 5));
        Assert.Equal(State.still, m.enumCurrentState);
        l.intAmountOfReflections = 2;
        Engine.Frame();
        Assert.Equal(State.frozen, m.enumCurrentState);
        Assert.Equal(3, line.Positions.Length);
        Assert.True(line.Positions[1] == new Vector3(5, 1, 5) && line.Positions[2].x < 5 && line.Positions[2].z > 5);
        laser.transform.rotation = Quaternion.Euler(-90, 0, 0);   // up, at nothing: no old points
        Engine.Frame();
        Assert.Single(line.Positions);
        Assert.DoesNotContain("Error: LineRenderer.SetPosition index out of bounds!", Engine.Lines);
    }

    // Rule: Mouse X turns the body 15 degrees a unit; Mouse Y pitches the camera 2 a unit, clamped
    // at 45 down and 315 (45 up) for the look range of 45, also when one step passes 90.
    [Fact]
    public void FPSCamera_MouseLookClamp()
    {
        Floor();
        GameObject p = Spawn(new Vector3(0, 1, 0));
        Transform cam = p.transform.Find("Main Camera");
        Engine.SetAxis("Mouse X", 2);
        Engine.Frame();
        Engine.SetAxis("Mouse X", 0);
        Assert.Equal(30f, p.transform.eulerAngles.y, 2);
        Engine.SetAxis("Mouse Y", -5);
        Engine.Frames(2);
        Assert.Equal(20f, cam.localEulerAngles.x, 2);
        Engine.Frames(3);
        Assert.Equal(45f, cam.localEulerAngles.x, 2);
        Engine.SetAxis("Mouse Y", 10);
        Engine.Frames(3);
        Assert.Equal(345f, cam.localEulerAngles.x, 2);
        Engine.Frames(3);
        Assert.Equal(315f, cam.localEulerAngles.x, 2);
        Engine.SetAxis("Mouse Y", -30);   // 60 a frame: past the lower limit in one step
        Engine.Frames(3);
        Assert.Equal(45f, cam.localEulerAngles.x, 2);
        Assert.Equal(0f, cam.localEulerAngles.y, 2);
    }
}
