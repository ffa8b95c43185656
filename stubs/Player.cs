// Stand-in for Unity, written for this game: the player loop (Awake/Start/Update, coroutines,
// end-of-frame Destroy, scene loads, input, physics step), Time, Input, Debug, Application and
// SceneManager. Not Unity: there is no renderer, sound or editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host does: runs frames of 1/60 s, loads the registered scenes, takes queued input.</summary>
    public static class Player
    {
        public const float FrameSeconds = 1f / 60f;
        public static bool quit;
        public static int frameCount;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> toDestroy = new List<(Object, double)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Action> inputQueue = new List<Action>();
        static List<Component> pendingAwake;
        static int? sceneToLoad;
        static int order;
        internal static Scene activeScene;
        internal static double time;
        static GameObject hovered;

        public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

        /// <summary>A prefab: an object kept out of the scene (no callbacks, not found), to be cloned by Instantiate.
        /// Parent its children before adding their components.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject g = new GameObject(name);
            g.asset = true;
            return g;
        }

        /// <summary>The latest created active scene object of that name.</summary>
        public static GameObject Find(string name) => SceneObjects().LastOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Clears the world, time and log, then loads scene index at once.</summary>
        public static void Boot(int index)
        {
            foreach (GameObject g in objects.ToArray()) DestroyNow(g);
            objects.Clear(); components.Clear(); awoken.Clear(); started.Clear(); coroutines.Clear(); toDestroy.Clear();
            inputQueue.Clear(); Input.Clear(); Debug.entries.Clear(); Physics2D.touching.Clear();
            time = 0; frameCount = 0; quit = false; hovered = null; sceneToLoad = null;
            Time.timeScale = 1; Time.deltaTime = 0;
            Load(index);
        }

        /// <summary>Queues what the user does; it applies at the start of the next frame.</summary>
        public static void Enqueue(Action input) => inputQueue.Add(input);

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameSeconds); i > 0 && !quit; i--) Frame();
        }

        public static void Frame()
        {
            if (sceneToLoad is int index) Load(index);
            frameCount++;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            time += Time.deltaTime;
            Physics2D.Step();
            DestroyDue();
            Input.Clear();
            foreach (Action a in inputQueue.ToArray()) Call(a);
            inputQueue.Clear();
            MouseEvents();
            foreach (Component c in Live().ToArray())
                if (c is MonoBehaviour b && b.isActiveAndEnabled && awoken.Contains(b) && started.Add(b)) Send(b, "Start");
            foreach (Component c in Live().ToArray())
                if (c is MonoBehaviour b && started.Contains(b) && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
            foreach (Coroutine co in coroutines.ToArray()) if (co.Ready()) co.Step();
            coroutines.RemoveAll(co => co.done);
            DestroyDue();
        }

        /// <summary>Due destroys: after the physics step (as in Unity, so one called in a trigger comes before Start) and at the end of the frame.</summary>
        static void DestroyDue()
        {
            foreach (var d in toDestroy.Where(d => d.due <= time).ToArray())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static void Load(int index)
        {
            sceneToLoad = null;
            foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToArray()) DestroyNow(g);
            activeScene = new Scene { name = scenes.TryGetValue(index, out var s) ? s.name : "Scene " + index, buildIndex = index };
            pendingAwake = new List<Component>();
            try { s.build?.Invoke(); }
            finally
            {
                List<Component> awake = pendingAwake;
                pendingAwake = null;
                foreach (Component c in awake) if (c.gameObject.activeInHierarchy && c.gameObject.inScene) Awaken(c);
            }
        }

        internal static void LoadScene(int index) => sceneToLoad = index;
        internal static void LoadScene(string name) =>
            sceneToLoad = scenes.Where(p => p.Value.name == name).Select(p => (int?)p.Key).FirstOrDefault() ?? throw new ArgumentException("Scene '" + name + "' is not registered");

        internal static void Register(GameObject g) => objects.Add(g);
        internal static void Register(Component c)
        {
            c.order = order++;
            components.Add(c);
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.inScene);
        static IEnumerable<Component> Live() => components.Where(c => !c.destroyed && c.gameObject.inScene);

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour) || awoken.Contains(c) || c.destroyed) return;
            if (pendingAwake != null) { pendingAwake.Add(c); return; }
            awoken.Add(c);
            Send(c, "Awake");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The message method (Start, Update, OnMouseDown, ...) of a component's class or its bases.</summary>
        internal static MethodInfo Method(Component c, string message, int args)
        {
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args);
                methods[(c.GetType(), message)] = m;
            }
            return m;
        }

        /// <summary>Calls a message method if the component has one; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = Method(c, message, args.Length);
            if (m != null) Call(() => m.Invoke(c, args));
        }

        internal static void Call(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void MouseEvents()
        {
            Collider2D under = Physics2D.Under(Input.mousePosition);
            GameObject now = under?.gameObject;
            if (hovered != now)
            {
                if (hovered != null) foreach (Component c in hovered.components.ToArray()) if (c is MonoBehaviour) Send(c, "OnMouseExit");
                hovered = now;
                if (now != null) foreach (Component c in now.components.ToArray()) if (c is MonoBehaviour) Send(c, "OnMouseEnter");
            }
            if (now != null && Input.GetMouseButtonDown(0))
                foreach (Component c in now.components.ToArray()) if (c is MonoBehaviour b && b.isActiveAndEnabled) Send(c, "OnMouseDown");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add((obj, t <= 0 ? double.MinValue : time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Component c in g.Hierarchy().SelectMany(x => x.components).Where(awoken.Contains).ToArray()) Send(c, "OnDestroy");
                foreach (GameObject x in g.Hierarchy().ToArray())
                {
                    foreach (Component c in x.components) { c.destroyed = true; StopCoroutines(c); }
                    x.destroyed = true;
                }
                g.transform.parent_?.children.Remove(g.transform);
                objects.RemoveAll(o => o.destroyed);
                components.RemoveAll(c => c.destroyed);
            }
            else if (obj is Component c)
            {
                if (awoken.Contains(c)) Send(c, "OnDestroy");
                c.destroyed = true;
                StopCoroutines(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            co.Step();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        double resumeAt;
        int readyFrame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>
        /// Ready never checks whether the owner is still active, so a coroutine keeps running after
        /// its object is deactivated; Unity stops a game object's coroutines when it is
        /// deactivated.
        /// </summary>
        internal bool Ready() => !done && (waitFor != null ? waitFor.done : Player.time >= resumeAt && Player.frameCount >= readyFrame);

        internal void Step()
        {
            waitFor = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved = false;
                Player.Call(() => moved = top.MoveNext());
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: resumeAt = Player.time + w.seconds; readyFrame = Player.frameCount + 1; return;
                    case Coroutine c: waitFor = c; return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: resumeAt = 0; readyFrame = Player.frameCount + 1; return;
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Set every frame to exactly 1/60 s times timeScale; in Unity it is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime;
        public static float time => (float)Player.time;
    }

    /// <summary>
    /// Only four keys, and the numbers behind them are not Unity's, where Space is 32 and Escape
    /// 27.
    /// </summary>
    public enum KeyCode { None, Space, Escape, I }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);

        /// <summary>The user's key press, mouse move and click; queue them with Player.Enqueue.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void PressMouseButton(int button) => buttons.Add(button);
        internal static void Clear() { keys.Clear(); buttons.Clear(); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public class Entry { public LogType type; public string message; public int count; internal int shown; }

        /// <summary>What was logged. A line that repeats one of the last few lines (the scripts log per
        /// frame) is collapsed into that line's count.</summary>
        public static readonly List<Entry> entries = new List<Entry>();
        public static bool echo = true;
        const int Window = 8;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>
        /// Only the exception's type, message and first stack line are logged; Unity logs the whole
        /// trace.
        /// </summary>
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            // Unity's Debug.Log keeps every call as its own entry, and collapsing is only a
            // console view there.
            Entry same = entries.Skip(Math.Max(0, entries.Count - Window)).FirstOrDefault(e => e.type == type && e.message == text);
            if (same != null) { same.count++; return; }
            entries.Add(new Entry { type = type, message = text, count = 1, shown = 1 });
            if (echo) Console.WriteLine($"[{type.ToString().ToLowerInvariant()}] {text}");
        }

        /// <summary>Prints the counts of the recent lines that came again since they were printed.</summary>
        public static void Flush()
        {
            foreach (Entry e in entries.Skip(Math.Max(0, entries.Count - Window)).Where(e => e.count > e.shown))
            {
                if (echo) Console.WriteLine($"[{e.type.ToString().ToLowerInvariant()}] (x{e.count}) {e.message}");
                e.shown = e.count;
            }
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets the flag that ends Player.Run; Unity's Quit closes a built player and is
        /// ignored in the editor.
        /// </summary>
        public static void Quit() => Player.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// An index with no registered scene still loads here, as an empty scene; Unity logs an
        /// error and keeps the current scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Player.LoadScene(sceneBuildIndex);
        /// <summary>
        /// An unregistered name throws ArgumentException at the call; Unity logs an error and loads
        /// nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);
        public static Scene GetActiveScene() => Player.activeScene;
    }
}
