// Stand-in for the InControl input library (plain): the active device, its sticks and Action1.
using System;
using System.Collections.Generic;

namespace InControl
{
    /// One control of a device: a value the host sets, read as a float or as pressed.
    public class InputControl
    {
        const float PressThreshold = 0.5f;

        float value;
        bool pressedBefore;
        bool wasPressed;

        public bool IsPressed { get { return Math.Abs(value) > PressThreshold; } }
        /// True for the one frame after the control went down.
        public bool WasPressed { get { return wasPressed; } }

        public static implicit operator float(InputControl control) { return control.value; }
        public static implicit operator bool(InputControl control) { return control.IsPressed; }

        // Host side: set the control's value (a button is 1 held, 0 released).
        public void SetValue(float v) { value = v; }

        // Host side: edge at frame start, from the previous and current value.
        internal void Edge()
        {
            wasPressed = IsPressed && !pressedBefore;
            pressedBefore = IsPressed;
        }
    }

    public class InputDevice
    {
        public string Name { get; private set; }
        public InputControl LeftStickX { get; private set; }
        public InputControl LeftStickY { get; private set; }
        public InputControl RightStickX { get; private set; }
        public InputControl RightStickY { get; private set; }
        public InputControl Action1 { get; private set; }

        internal InputDevice(string name)
        {
            Name = name;
            LeftStickX = new InputControl();
            LeftStickY = new InputControl();
            RightStickX = new InputControl();
            RightStickY = new InputControl();
            Action1 = new InputControl();
        }

        internal void Edges()
        {
            LeftStickX.Edge(); LeftStickY.Edge();
            RightStickX.Edge(); RightStickY.Edge();
            Action1.Edge();
        }
    }

    public static class InputManager
    {
        internal static readonly List<InputDevice> Pads = new List<InputDevice>();

        /// InControl's null device until the host attaches a pad.
        public static InputDevice ActiveDevice { get; private set; } = new InputDevice("NullInputDevice");

        // Host side: attach a pad, which becomes the active device; set its controls with SetValue.
        public static InputDevice AttachPad()
        {
            var pad = new InputDevice("Pad");
            Pads.Add(pad);
            ActiveDevice = pad;
            return pad;
        }

        internal static void Reset()
        {
            Pads.Clear();
            ActiveDevice = new InputDevice("NullInputDevice");
        }
    }
}

namespace UnityEngine
{
    public static partial class Engine
    {
        // Host side, called by the core at frame start: WasPressed edges of every pad.
        static partial void PadEdges()
        {
            foreach (var pad in InControl.InputManager.Pads)
                pad.Edges();
        }

        static partial void ResetPads()
        {
            InControl.InputManager.Reset();
        }
    }
}
