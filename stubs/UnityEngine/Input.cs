// Stand-in for Unity's Input (plain): keys and axes that the host holds and sets; a key goes
// down for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's KeyCode has far more members, each with a fixed number (Space is 32, for one); here
    /// only these exist, numbered from 0 in order, so casts between KeyCode and int give other
    /// values than in Unity.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape, Tab, P, N, E, W, A, S, D,
        UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, JoystickButton7
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> wasHeld = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Any button other than 0 reads Mouse1 here, while in Unity button 2 is the middle button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return down.Contains(button == 0 ? KeyCode.Mouse0 : KeyCode.Mouse1); }
        public static bool GetButtonDown(string buttonName)
        {
            KeyCode key;
            if (!buttons.TryGetValue(buttonName, out key)) throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            return down.Contains(key);
        }

        static float Pair(KeyCode minus, KeyCode plus) { return (held.Contains(plus) ? 1f : 0f) - (held.Contains(minus) ? 1f : 0f); }
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Mathf.Clamp(Pair(KeyCode.A, KeyCode.D) + Pair(KeyCode.LeftArrow, KeyCode.RightArrow), -1f, 1f);
                case "Vertical": return Mathf.Clamp(Pair(KeyCode.S, KeyCode.W) + Pair(KeyCode.DownArrow, KeyCode.UpArrow), -1f, 1f);
                case "Mouse X":
                case "Mouse Y":
                    float v;
                    return axes.TryGetValue(axisName, out v) ? v : 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        // No smoothing: the plain stand-in gives the raw value.
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
    }

    public static partial class Engine
    {
        public static void Hold(KeyCode key) { Input.held.Add(key); }
        public static void Release(KeyCode key) { Input.held.Remove(key); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        // Buttons are the game's input settings: the host binds each name to a key.
        public static void SetButton(string name, KeyCode key) { Input.buttons[name] = key; }

        static void InputEdges()
        {
            Input.down.Clear(); Input.up.Clear();
            foreach (KeyCode k in Input.held) if (!Input.wasHeld.Contains(k)) Input.down.Add(k);
            foreach (KeyCode k in Input.wasHeld) if (!Input.held.Contains(k)) Input.up.Add(k);
            Input.wasHeld.Clear();
            Input.wasHeld.UnionWith(Input.held);
        }

        static void ResetInput()
        {
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear(); Input.wasHeld.Clear(); Input.axes.Clear();
        }
    }
}
