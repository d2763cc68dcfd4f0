// Stand-in for the Unity engine's player (the host program's runtime): loads the scenes that the host
// registers, runs the frame loop in game time (1/60 s a frame times Time.timeScale; FixedUpdate and physics
// every 0.02 s), calls the scripts' messages, runs coroutines, and takes a user's commands on stdin:
// click TEXT, key NAME, mouse down|move|up X Y, wait SECONDS, show, quit. After each command it prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        internal class Invoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double next;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        static string pendingScene;
        static int pendingFrame;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> awakeQueue;
        static int frame;
        static string drawnScene;
        static double clock, fixedClock;

        public static TextWriter Output = Console.Out;
        public static readonly List<string> Events = new List<string>();
        public static bool HasQuit { get; private set; }
        public static string Scene { get; private set; }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        // An object kept out of the scene, for Instantiate to copy.
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static void Print(string text)
        {
            Events.Add(text);
            Output.WriteLine(text);
        }

        internal static void Quit()
        {
            Print("quit");
            HasQuit = true;
        }

        // Starts a new run on the scene, with the player prefs of Application.persistentDataPath.
        public static void Start(string scene)
        {
            Events.Clear();
            HasQuit = false;
            frame = 0;
            clock = fixedClock = 0;
            Time.time = 0;
            Time.timeScale = 1;
            GUI.click = null;
            GUI.modalShown = false;
            Social.localUser = new LocalUser();
            Social.scores.Clear();
            PlayerPrefs.Load();
            Load(scene);
            Frame();
        }

        // The frame with the click, then one frame to show what it did.
        public static void Click(string text)
        {
            GUI.click = text;
            Frame();
            if (GUI.click != null) Print("click: no button \"" + text + "\" on the screen");
            GUI.click = null;
            Frame();
        }

        public static void Key(KeyCode key)
        {
            Input.keyDown = key;
            Event.current = new Event { type = EventType.KeyDown, keyCode = key };
            Frame();
            Input.keyUp = key;
            Event.current = new Event { type = EventType.KeyUp, keyCode = key };
            Frame();
        }

        public static void Mouse(string action, float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = action == "down";
            Input.mouseUp = action == "up";
            Input.mouseHeld = action == "up" ? false : action == "down" || Input.mouseHeld;
            Frame();
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0 && !HasQuit; i--) Frame();
        }

        public static string ScreenText()
        {
            var s = new StringBuilder();
            s.AppendLine(FormattableString.Invariant($"scene: {drawnScene}  time: {Time.time:F2}  screen: {Screen.width}x{Screen.height}"));
            foreach (var line in GUI.drawn) s.AppendLine("  " + line);
            Camera cam = null;
            foreach (var go in objects)
                if (go && go.GetComponent<Camera>() is Camera c && c.enabled) { cam = c; break; }
            foreach (var go in objects)
            {
                if (go && go.GetComponent<TextMesh>() is TextMesh text)
                {
                    var root = go.transform;
                    while (root.parentTransform != null) root = root.parentTransform;
                    s.AppendLine("  Text \"" + text.text + "\" at " + root.position);
                }
                if (!go || (go.tag != "Player" && go.tag != "Ship" && go.tag != "Drifter")) continue;
                var p = go.transform.position;
                var sp = cam ? cam.WorldToScreenPoint(p) : p;
                s.AppendLine(FormattableString.Invariant($"  {go.tag} {go.name} at {p} screen {sp.x:F0} {sp.y:F0}"));
            }
            return s.ToString();
        }

        // The command loop: one command a line until quit or the end of the input.
        public static void Run(TextReader input)
        {
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2);
                string arg = words.Length > 1 ? words[1].Trim() : "";
                try
                {
                    switch (words[0])
                    {
                        case "": continue;
                        case "quit": return;
                        case "show": break;
                        case "click": Click(arg); break;
                        case "key": Key(Enum.Parse<KeyCode>(arg)); break;
                        case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                        case "mouse":
                            var m = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                            Mouse(m[0], float.Parse(m[1], CultureInfo.InvariantCulture), float.Parse(m[2], CultureInfo.InvariantCulture));
                            break;
                        default: Output.WriteLine("unknown command: " + line); continue;
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Output.WriteLine("bad command: " + line);
                    continue;
                }
                if (!HasQuit) Output.Write(ScreenText());
            }
        }

        static void Frame()
        {
            if (HasQuit) return;
            frame++;
            float dt = Time.timeScale / 60f;
            clock += dt;
            Time.time = (float)clock;
            StartPending();
            // Time.time keeps the frame's value through these steps. In Unity, Time.time read in
            // FixedUpdate gives the fixed step's time.
            while (fixedClock + 0.02 <= clock + 1e-6)
            {
                fixedClock += 0.02;
                Time.deltaTime = 0.02f;
                Each("FixedUpdate");
                Physics.Step(0.02f);
                StartPending();
            }
            Time.deltaTime = dt;
            // No LateUpdate follows: the loop sends only FixedUpdate, Update and OnGUI each frame.
            // The player itself never sends OnEnable, OnDisable or OnDestroy.
            Each("Update");
            foreach (var inv in invokes.ToArray())
                if (inv.owner && clock + 1e-6 >= inv.next)
                {
                    inv.next += inv.rate;
                    Call(inv.owner, inv.method, null);
                }
            Coroutines(false);
            GUI.BeginFrame();
            GUI.inOnGUI = true;
            // There is one OnGUI pass a frame, which sees the Event.current set by Key. Unity
            // calls OnGUI several times a frame, for layout, for repaint and for each input event.
            Each("OnGUI");
            GUI.inOnGUI = false;
            drawnScene = Scene;
            Coroutines(true);
            foreach (var d in destroys.ToArray())
                if (clock + 1e-6 >= d.at)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            Input.keyDown = Input.keyUp = KeyCode.None;
            Input.mouseDown = Input.mouseUp = false;
            Event.current = new Event();
            if (pendingScene != null && pendingFrame < frame) Load(pendingScene);
        }

        static void Load(string name)
        {
            pendingScene = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.ToArray()) DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Physics.Reset();
            GUI.modalShown = false;
            Scene = name;
            Print("scene: " + name);
            awakeQueue = new List<MonoBehaviour>();
            build();
            var queued = awakeQueue;
            awakeQueue = null;
            foreach (var b in queued) Call(b, "Awake", null);
        }

        // As in Unity, the scene loads in the next frame: this frame's screen still shows the old one.
        internal static void LoadLater(string name)
        {
            pendingScene = name;
            pendingFrame = frame;
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (awakeQueue != null) awakeQueue.Add(b);
            else Call(b, "Awake", null);
        }

        internal static void Enter(GameObject copy)
        {
            foreach (var go in copy.transform.Hierarchy())
            {
                go.inScene = true;
                objects.Add(go);
            }
            foreach (var go in copy.transform.Hierarchy())
                foreach (var c in go.components.ToArray()) Awaken(c);
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add((obj, clock + delay)); }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (var go in g.transform.Hierarchy())
                {
                    go.destroyed = true;
                    foreach (var c in go.components) c.destroyed = true;
                    objects.Remove(go);
                }
            }
            obj.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && b && b.enabled) yield return b;
        }

        static void StartPending()
        {
            foreach (var b in Behaviours())
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b) Call(b, message, null);
        }

        // Calls a script's message by name, as Unity does; a method that returns IEnumerator starts as a coroutine.
        internal static void Call(MonoBehaviour b, string name, object arg)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            object result;
            try
            {
                result = method.Invoke(b, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Print("error: " + e.InnerException);
                return;
            }
            if (result is IEnumerator routine) b.StartCoroutine(routine);
        }

        internal static void Resume(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Print("error: " + e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.waitFor = c.routine.Current;
            c.yieldedFrame = frame;
            if (c.waitFor is WaitForSeconds w) c.resumeAt = clock + w.seconds;
        }

        static void Coroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner) { coroutines.Remove(c); continue; }
                bool ready = c.waitFor switch
                {
                    WaitForEndOfFrame => endOfFrame,
                    WaitForSeconds => !endOfFrame && clock + 1e-6 >= c.resumeAt,
                    Coroutine inner => !endOfFrame && inner.done,
                    _ => !endOfFrame && frame > c.yieldedFrame,
                };
                if (ready) Resume(c);
            }
        }
    }
}
