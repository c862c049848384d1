// Stand-in for the Unity player (plain): the host side that registers levels and prefabs, runs
// frames in Unity's order, sends the scripts' messages by reflection and logs their exceptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameLength = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static readonly Dictionary<string, int> LayerNames = new Dictionary<string, int>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static List<Component> building;

        public static TextWriter Output = Console.Out;
        public static readonly List<string> Lines = new List<string>();
        public static bool QuitRequested;

        public static void Write(string line)
        {
            Lines.Add(line);
            Output.WriteLine(string.Format("[{0,7:0.00}] {1}", Time.time, line));
        }

        public static void RegisterLevel(string name, Action build)
        {
            int index = levels.FindIndex(l => l.Key == name);
            if (index < 0) levels.Add(new KeyValuePair<string, Action>(name, build));
            else levels[index] = new KeyValuePair<string, Action>(name, build);
        }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }
        public static void SetLayerName(int layer, string name) { LayerNames[name] = layer; }

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }
        internal static IEnumerable<GameObject> ActiveObjects() { return Objects.Where(o => o.activeInHierarchy); }
        public static IEnumerable<T> Active<T>()
        {
            return ActiveObjects().SelectMany(o => o.components).OfType<T>()
                .Where(c => !(c is Behaviour) || (c as Behaviour).enabled).ToList();
        }

        // Empties the world for a test: objects, time, input and every part's state.
        public static void Reset()
        {
            foreach (GameObject o in objects) o.destroyed = true;
            objects.Clear(); coroutines.Clear(); toDestroy.Clear(); Lines.Clear();
            Time.frameTime = Time.fixedTime = 0f; Time.frameCount = 0;
            Application.pending = null; Application.pendingLevel = null;
            Application.loadedLevelName = "";
            QuitRequested = false;
            Screen.showCursor = true; Screen.lockCursor = false;
            Random.Reset(); ResetInput(); ResetPads(); ResetPhysics(); ResetRendering(); ResetNetwork(); ResetAudio();
        }

        static partial void PadEdges();
        static partial void PhysicsStep();
        static partial void RenderCameras();
        static partial void BeginGUI();
        static partial void EndGUI();
        static partial void NetworkIn();
        static partial void SceneViews();
        static partial void NetworkSync();
        static partial void ResetPads();
        static partial void ResetPhysics();
        static partial void ResetRendering();
        static partial void ResetNetwork();
        static partial void ResetAudio();

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
        public static void Frame()
        {
            Time.frameCount++;
            Time.frameTime += FrameLength;
            NetworkIn();
            InputEdges();
            PadEdges();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunStarts();
                SendToAll("FixedUpdate");
                PhysicsStep();
                Time.inFixedStep = false;
            }
            RunStarts();
            // No LateUpdate is sent in this stub; Unity sends LateUpdate each frame after Update
            // and the coroutines.
            SendToAll("Update");
            RunCoroutines();
            RenderCameras();
            BeginGUI();
            // OnGUI is sent once a frame in this stub; Unity sends it at least twice a frame, for
            // layout and repaint, and again for each input event.
            SendToAll("OnGUI");
            EndGUI();
            NetworkSync();
            DestroyPending();
            LoadPendingLevel();
        }

        // Builds objects as a scene or prefab does: every Awake runs after the builder set the
        // inspector values, then OnEnable.
        internal static GameObject Build(Func<GameObject> builder, Action<GameObject> place)
        {
            List<Component> outer = building;
            building = new List<Component>();
            GameObject go;
            try { go = builder(); if (place != null) place(go); }
            finally
            {
                List<Component> made = building;
                building = outer;
                foreach (Component c in made) Added(c);
            }
            return go;
        }

        internal static void Added(Component c)
        {
            if (building != null) { building.Add(c); return; }
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken || !c.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndBelow().Where(t => t.gameObject.activeInHierarchy))
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                    if (b.enabled) Call(b, "OnEnable");
                }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndBelow())
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled).ToList())
                    Call(b, "OnDisable");
            coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.awoken && !b.started))
            {
                if (b.started || b.destroyed) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static void SendToAll(string method)
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.started))
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, method);
        }

        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static MethodInfo FindMethod(Type type, string method)
        {
            string key = type.FullName + "." + method;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
            return methodCache[key] = found;
        }

        internal static void Call(Behaviour b, string method)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null) Message(mb, method, null, false);
        }

        static void Message(MonoBehaviour mb, string method, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), method);
            if (m == null) return;
            Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { hasArg ? arg : null } : new object[0]);
        }

        // Sends a message to every script of one object, as Unity's physics and network do.
        public static void Message(GameObject go, string method, object arg = null, bool hasArg = false)
        {
            if (go == null) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.awoken) Message(mb, method, arg, hasArg);
        }

        public static void Broadcast(string method, object arg = null, bool hasArg = false)
        {
            foreach (GameObject go in ActiveObjects()) Message(go, method, arg, hasArg);
        }

        public static object Invoke(MonoBehaviour mb, string method, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), method) ?? mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m == null ? null : Invoke(mb, m, args);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine);
                return result;
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }

        internal static void LogException(Exception e)
        {
            string where = new System.Diagnostics.StackTrace(e, false).GetFrames()
                .Select(f => f.GetMethod()).Where(f => f != null && f.DeclaringType != null)
                .Select(f => f.DeclaringType.Name + "." + f.Name + " ()").FirstOrDefault();
            Write(e.GetType().Name + ": " + e.Message + (where == null ? "" : " at " + where));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, startFrame = Time.frameCount };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                co.waitFor = co.routine.Current;
                WaitForSeconds wait = co.waitFor as WaitForSeconds;
                if (wait != null) co.resumeAt = Time.time + wait.seconds;
            }
            catch (Exception e) { LogException(e); Finish(co); }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.startFrame == Time.frameCount && co.waitFor == null) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (co.waitFor is WaitForSeconds && Time.time + 1e-5f < co.resumeAt) continue;
                if (co.waitFor is Coroutine && !((Coroutine)co.waitFor).done) continue;
                if (co.waitFor is AsyncOperation && !((AsyncOperation)co.waitFor).isDone) continue;
                Step(co);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            List<Object> list = toDestroy.ToList();
            toDestroy.Clear();
            foreach (Object obj in list) DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.SelfAndBelow().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.Skip(1).Reverse().ToList()) DestroyNow(c);
                    t.gameObject.destroyed = t.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component comp = obj as Component;
            if (comp == null) { obj.destroyed = true; return; }   // an asset, such as a texture
            Behaviour b = comp as Behaviour;
            if (b != null && b.awoken && b.enabled && comp.gameObject.activeInHierarchy) Call(b, "OnDisable");
            if (b != null && b.awoken) Call(b, "OnDestroy");
            comp.destroyed = true;
            comp.gameObject.components.Remove(comp);
            coroutines.RemoveAll(co => co.owner == (object)comp);
        }

        static void LoadPendingLevel()
        {
            string name = Application.pendingLevel;
            if (name == null) return;
            AsyncOperation op = Application.pending;
            Application.pendingLevel = null;
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.keep)) DestroyNow(go);
            int index = levels.FindIndex(l => l.Key == name);
            Application.loadedLevelName = name;
            Build(() => { levels[index].Value(); return null; }, null);
            SceneViews();
            if (op != null) op.isDone = true;
            Broadcast("OnLevelWasLoaded", index, true);
        }

        // Unity's serialized defaults: a field the inspector shows is never null in a component
        // added in the editor.
        internal static void SerializedDefaults(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && (ft.IsDefined(typeof(SerializableAttribute), false) || ft == typeof(GUIStyle)) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                        SerializedDefaults(value);
                    }
                }
        }
    }
}
