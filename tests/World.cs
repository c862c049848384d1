// Each test starts from an empty world with the start's levels and prefabs registered. The
// engine stand-in is one world, so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected World()
    {
        Engine.Output = TextWriter.Null;
        Engine.Reset();
        Builders.Register();
        // The game's statics outlive a level load, as in Unity; a new run starts them afresh.
        NetworkManager.gblnNetworkIsOn = NetworkManager.gblnGameStarted = false;
        NetworkManager.gintAmountOfPlayers = 0;
        NetworkManager.blnScreenCaptureOn = NetworkManager.blnSpecialAgent = NetworkManager.m_loadScore = false;
    }

    protected static void Load(string level)
    {
        Application.LoadLevel(level);
        Engine.Frame();
    }

    protected static void NoException()
    {
        Assert.DoesNotContain(Engine.Lines, l => l.Contains("Exception"));
    }
}
