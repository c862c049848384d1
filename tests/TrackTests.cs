using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TrackTests : World
{
    readonly ITestOutputHelper o;
    public TrackTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Probe()
    {
        Load("MainMenu"); Engine.Frame();
        Engine.Click("Host Game"); Engine.Frames(100);
        Engine.Click("Start Pick"); Engine.Frames(2);
        Engine.Click("Reporter"); Engine.Frames(200);
        o.WriteLine(Application.loadedLevelName);
        Engine.Frames(300);
        var p = GameObject.FindWithTag("Player");
        o.WriteLine(p.name + " " + p.transform.position + " " + p.GetComponent<Movement>().enumCurrentState);
        o.WriteLine(Engine.ScreenText());
        foreach (var l in Engine.Lines.Take(200)) o.WriteLine(l);
    }
}
