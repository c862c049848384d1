// The start: registers the game's levels and prefabs, loads Animatic and plays the game from typed
// commands (one a line, from standard input or the file named as the argument). Logs, errors and
// Wwise calls print as they happen, with the simulated time. See README.md for the commands.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    static InControl.InputDevice pad;

    public static int Main(string[] args)
    {
        TextReader input = Console.In;
        if (args.Length > 0)
        {
            if (!File.Exists(args[0])) { Console.Error.WriteLine("No such command file: " + args[0]); return 1; }
            input = new StreamReader(args[0]);
        }
        Builders.Register();
        Application.LoadLevel("Animatic");
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Engine.Write("> " + line);
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try { if (!Run(w[0].ToLowerInvariant(), w.Skip(1).ToArray(), line.Substring(w[0].Length).Trim())) break; }
            catch (FormatException) { Engine.Write("Bad number in: " + line); }
            catch (IndexOutOfRangeException) { Engine.Write("Missing argument in: " + line); }
        }
        return 0;
    }

    static int Num(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
    static float Flt(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Runs one command; false ends the run.
    static bool Run(string cmd, string[] a, string rest)
    {
        switch (cmd)
        {
            case "wait": Engine.Frames(Num(a[0])); break;
            case "hold":
                KeyCode key;
                if (!Enum.TryParse(a[0], true, out key)) { Engine.Write("Unknown key: " + a[0]); break; }
                Engine.Hold(key);
                if (a.Length > 1) { Engine.Frames(Num(a[1])); Engine.Release(key); }
                break;
            case "release":
                if (!Enum.TryParse(a[0], true, out key)) { Engine.Write("Unknown key: " + a[0]); break; }
                Engine.Release(key);
                break;
            case "mouse":
                Engine.SetAxis("Mouse X", Flt(a[0]));
                Engine.SetAxis("Mouse Y", Flt(a[1]));
                if (a.Length > 2) { Engine.Frames(Num(a[2])); Engine.SetAxis("Mouse X", 0); Engine.SetAxis("Mouse Y", 0); }
                break;
            case "click":
                if (Engine.Click(rest)) Engine.Frames(2);
                else Engine.Write("No button \"" + rest + "\" on the screen");
                break;
            case "clickat": Engine.ClickAt(Flt(a[0]), Flt(a[1])); Engine.Frames(2); break;
            case "pad": pad = InControl.InputManager.AttachPad(); Engine.Write("Pad attached"); break;
            case "stick":
                if (pad == null) { Engine.Write("No pad: type pad first"); break; }
                bool left = a[0].ToUpperInvariant() == "L";
                (left ? pad.LeftStickX : pad.RightStickX).SetValue(Flt(a[1]));
                (left ? pad.LeftStickY : pad.RightStickY).SetValue(Flt(a[2]));
                break;
            case "button":
                if (a[0].Equals("Start", StringComparison.OrdinalIgnoreCase))
                {
                    Engine.Hold(KeyCode.JoystickButton7); Engine.Frame(); Engine.Release(KeyCode.JoystickButton7); Engine.Frame();
                }
                else if (a[0].Equals("Action1", StringComparison.OrdinalIgnoreCase) && pad != null)
                {
                    pad.Action1.SetValue(1); Engine.Frame(); pad.Action1.SetValue(0); Engine.Frame();
                }
                else Engine.Write(pad == null ? "No pad: type pad first" : "Unknown button: " + a[0] + " (Action1 or Start)");
                break;
            case "sleep":
                // Frames for S real seconds, so that another copy can join or act meanwhile.
                Stopwatch clock = Stopwatch.StartNew();
                for (int i = 1; i <= Flt(a[0]) * 60 && !Engine.QuitRequested; i++)
                {
                    Engine.Frame();
                    int ms = (int)(i * 1000 / 60f - clock.ElapsedMilliseconds);
                    if (ms > 0) Thread.Sleep(ms);
                }
                break;
            case "show":
                Engine.Write("Screen (" + Engine.DrawList.Count + " items):");
                foreach (GUIEntry e in Engine.DrawList) Engine.Write("  " + e);
                break;
            case "inspect": Inspect(rest); break;
            case "quit": return false;
            default:
                Engine.Write("Unknown command: " + cmd + " (wait, hold, release, mouse, click, clickat, pad, stick, button, sleep, show, inspect, quit)");
                break;
        }
        return true;
    }

    // Prints an object's place and its components' inspector fields.
    static void Inspect(string name)
    {
        GameObject go = Engine.Objects.Where(o => o.name == name || Path(o) == name)
            .OrderByDescending(o => o.activeInHierarchy).FirstOrDefault();
        if (go == null) { Engine.Write("No object named " + name); return; }
        Engine.Write(Path(go) + (go.activeInHierarchy ? "" : " (inactive)") + ", tag " + go.tag + ", layer " + go.layer
            + ", position " + V(go.transform.position) + ", rotation " + V(go.transform.eulerAngles)
            + (go.transform.localScale == Vector3.one ? "" : ", scale " + V(go.transform.localScale)));
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var parts = Fields(c).ToList();
            if (c is Behaviour) parts.Insert(0, "enabled=" + ((Behaviour)c).enabled);
            if (c is NetworkView) parts.Insert(0, "isMine=" + ((NetworkView)c).isMine + ", viewID=" + ((NetworkView)c).viewID);
            if (c is LineRenderer) parts.Add("positions=" + Val(((LineRenderer)c).Positions, 0));
            if (c is Renderer && ((Renderer)c).sharedMaterial != null) parts.Add("color=" + ((Renderer)c).sharedMaterial.color);
            Engine.Write("  " + c.GetType().Name + ": " + string.Join(", ", parts));
        }
        foreach (Transform t in go.transform) Engine.Write("  child " + t.name);
    }

    static string Path(GameObject go)
    {
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    // Public and [SerializeField] fields, as the inspector shows them.
    static System.Collections.Generic.IEnumerable<string> Fields(object o)
    {
        for (Type t = o.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                    yield return f.Name + "=" + Val(f.GetValue(o), 0);
    }

    static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z); }

    static string Val(object v, int depth)
    {
        if (v == null) return "null";
        if (v is Object) return (Object)v == null ? "null" : "\"" + ((Object)v).name + "\"";
        if (v is string) return "\"" + v + "\"";
        if (v is float) return ((float)v).ToString("0.###", CultureInfo.InvariantCulture);
        if (v is Vector3) return V((Vector3)v);
        if (v is Quaternion) return V(((Quaternion)v).eulerAngles);
        if (v is GUIStyle) return "GUIStyle \"" + ((GUIStyle)v).name + "\"";
        if (v is LayerMask) return ((LayerMask)v).value.ToString();
        if (v is IList)
        {
            var items = ((IList)v).Cast<object>().ToList();
            return "[" + string.Join(", ", items.Take(8).Select(i => Val(i, depth + 1))) + (items.Count > 8 ? ", ... " + items.Count + " in all" : "") + "]";
        }
        if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().IsClass && v.GetType().Assembly == typeof(Movement).Assembly && depth < 2)
            return "{" + string.Join(", ", Fields(v).Select(s => s)) + "}";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
