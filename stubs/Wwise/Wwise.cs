// Stand-in for the Wwise sound engine's Unity API (plain): each call is written to the output.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    // Host side: the current switch per object, keyed "objectName/GROUP", value the state.
    public static readonly Dictionary<string, string> Switches = new Dictionary<string, string>();

    static uint lastPlayingId;

    static string NameOf(GameObject go)
    {
        return (object)go == null ? "null" : go.name;
    }

    /// Returns a playing id (never 0, which Wwise uses for a failed post).
    public static uint PostEvent(string eventName, GameObject go)
    {
        Engine.Write("Wwise PostEvent \"" + eventName + "\" on " + NameOf(go));
        return ++lastPlayingId;
    }

    public static void SetSwitch(string group, string state, GameObject go)
    {
        Switches[NameOf(go) + "/" + group] = state;
        Engine.Write("Wwise SetSwitch " + group + "=" + state + " on " + NameOf(go));
    }

    public static void StopAll(GameObject go)
    {
        Engine.Write("Wwise StopAll on " + NameOf(go));
    }

    internal static void Reset()
    {
        Switches.Clear();
        lastPlayingId = 0;
    }
}

/// The listener a player's sound is heard through.
public class AkAudioListener : MonoBehaviour
{
    public int listenerId;
}

namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void ResetAudio()
        {
            AkSoundEngine.Reset();
        }
    }
}
