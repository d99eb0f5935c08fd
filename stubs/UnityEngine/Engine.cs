// Stand-in for the Unity engine: the player loop. It loads the scenes that the start registers and
// runs frames of a fixed 1/60 s: Start, the physics step with its messages, due Invokes, Update,
// coroutines, LateUpdate, then a scene load asked for in the frame. Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public double due; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; }

        internal const string Kept = "DontDestroyOnLoad";
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        static string pending;
        static bool building;
        internal static string scene;
        internal static double time;

        public static int frame { get; private set; }
        /// <summary>How many scenes have loaded since Start.</summary>
        public static int loads { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;
        /// <summary>Every AudioSource.Play since the start last cleared it.</summary>
        public static readonly List<AudioSource> played = new List<AudioSource>();

        public static void AddScene(string name, Action setup) => scenes[name] = setup;

        /// <summary>Drops everything that runs and loads the first scene, as a new start of the game.</summary>
        public static void Start(string first)
        {
            live.Clear();
            invokes.Clear();
            routines.Clear();
            contacts.Clear();
            Input.held.Clear();
            Input.down.Clear();
            played.Clear();
            SceneManager.Clear();
            Physics2D.gravity = new Vector2(0, -9.81f);
            time = 0;
            frame = loads = 0;
            quit = false;
            pending = null;
            Load(first);
        }

        /// <summary>Takes an object out of every scene, as a prefab that Instantiate copies.</summary>
        public static GameObject MakePrefab(GameObject g)
        {
            foreach (GameObject part in g.Tree())
            {
                part.scene = null;
                live.Remove(part);
            }
            return g;
        }

        public static void KeyDown(string key)
        {
            Input.down.Add(key);
            Input.held.Add(key);
        }

        public static void KeyUp(string key) => Input.held.Remove(key);

        /// <summary>The active objects of the loaded scenes.</summary>
        public static IEnumerable<GameObject> Objects() => live.Where(g => g.activeInHierarchy).ToList();

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            Physics();
            foreach (Invocation i in invokes.Where(i => i.due <= time + 1e-4).OrderBy(i => i.due).ToList())
                if (invokes.Remove(i)) Call(i.target, i.method);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabledNow) Call(b, "Update");
            // Yielded values are never read here, so a coroutine resumes on the next frame
            // whatever it yields, WaitForSeconds included. Unity waits for what was yielded.
            foreach (Routine r in routines.Where(r => r.frame < frame).ToList())
                if (routines.Contains(r) && !Next(r)) routines.Remove(r);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabledNow) Call(b, "LateUpdate");
            Input.down.Clear();
            if (pending == null) return;
            string next = pending;
            pending = null;
            Load(next);
        }

        internal static void LoadAtFrameEnd(string name) => pending = name;

        static List<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Load(string name)
        {
            foreach (GameObject g in live.Where(g => g.scene != Kept).ToList())
                Destroy(g);
            scene = name;
            int from = live.Count;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject g in live.Skip(from).ToList())
                Wake(g);
            loads++;
            SceneManager.Loaded(name);
        }

        /// <summary>
        /// An object destroyed by a scene load gets OnDisable but never OnDestroy, which Unity
        /// would send.
        /// </summary>
        static void Destroy(GameObject g)
        {
            g.scene = null;
            Wake(g);
            g.destroyed = true;
            live.Remove(g);
            invokes.RemoveAll(i => i.target.gameObject == g);
            routines.RemoveAll(r => r.owner.gameObject == g);
        }

        /// <summary>Sends Awake and OnEnable, or OnDisable, where an object's being active in the
        /// hierarchy has changed; waits while a scene is being made.</summary>
        internal static void Refresh(GameObject g)
        {
            if (building) return;
            foreach (GameObject part in g.Tree().ToList())
                Wake(part);
        }

        static void Wake(GameObject g)
        {
            bool on = g.Live && g.activeInHierarchy;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (on && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (on && !b.enabledNow)
                {
                    b.enabledNow = true;
                    Call(b, "OnEnable");
                }
                else if (!on && b.enabledNow)
                {
                    b.enabledNow = false;
                    Call(b, "OnDisable");
                    routines.RemoveAll(r => r.owner == b);
                }
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps, frame = frame };
            if (Next(r)) routines.Add(r);
        }

        static bool Next(Routine r)
        {
            try
            {
                return r.steps.MoveNext();
            }
            catch (Exception e)
            {
                Report(r.owner.GetType().Name + " coroutine", e);
                return false;
            }
        }

        /// <summary>Calls a message by name, private ones included; one argument may go to a method
        /// that takes none, as the engine allows.</summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = Lookup(b.GetType(), name, args.Length) ?? (args.Length == 1 ? Lookup(b.GetType(), name, 0) : null);
            if (m == null || b.gameObject.destroyed) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(b.GetType().Name + "." + name, e.InnerException);
            }
        }

        static MethodInfo Lookup(Type type, string name, int count)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Report(string where, Exception e) => Console.Error.WriteLine(where + ": " + e);

        internal static void Remap(Component part, Dictionary<object, object> map)
        {
            for (Type t = part.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(part);
                    if (value != null && map.TryGetValue(value, out object twin))
                        f.SetValue(part, twin);
                    else if (value is Object[] items)
                        f.SetValue(part, ArrayOf(f.FieldType, items.Select(x => x != null && map.TryGetValue(x, out object y) ? y : x).ToArray()));
                }
        }

        static Array ArrayOf(Type arrayType, object[] items)
        {
            Array copy = Array.CreateInstance(arrayType.GetElementType(), items.Length);
            Array.Copy(items, copy, items.Length);
            return copy;
        }

        /// <summary>Moves bodies that are not kinematic by gravity and velocity, lets them land on or
        /// be pushed out of solid boxes, and sends the messages of contacts that begin or end.</summary>
        static void Physics()
        {
            List<Collider2D> all = Objects().SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            foreach (Rigidbody2D body in Objects().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                Collider2D[] own = body.gameObject.GetComponentsInChildren<Collider2D>();
                List<Collider2D> others = all.Except(own).ToList();
                if (!body.isKinematic) Move(body, own, others);
                foreach (Collider2D c in own)
                    foreach (Collider2D o in others)
                    {
                        bool trigger = c.isTrigger || o.isTrigger;
                        if ((trigger || !body.isKinematic) && Overlap(c.Box(), o.Box(), trigger ? 0 : 0.01f))
                            now[(c, o)] = trigger;
                    }
            }
            var old = contacts;
            contacts = now;
            foreach (var pair in now.Keys.Where(k => !old.ContainsKey(k)).ToList())
                Touch(pair.Item1, pair.Item2, now[pair] ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            // Only trigger contacts are followed to their end. OnCollisionExit2D and the Stay
            // messages are never sent in this stub, though Unity sends them.
            foreach (var pair in old.Keys.Where(k => old[k] && !now.ContainsKey(k)).ToList())
                Touch(pair.Item1, pair.Item2, "OnTriggerExit2D");
        }

        static void Move(Rigidbody2D body, Collider2D[] own, List<Collider2D> others)
        {
            Transform t = body.transform;
            float before = t.position.y;
            body.velocity = body.velocity + Physics2D.gravity * Time.deltaTime;
            t.position = t.position + new Vector3(body.velocity.x, body.velocity.y, 0) * Time.deltaTime;
            foreach (Collider2D c in own.Where(c => !c.isTrigger))
                foreach (Collider2D o in others.Where(o => !o.isTrigger))
                {
                    var a = c.Box();
                    var b = o.Box();
                    float fell = before - t.position.y;
                    bool across = a.xMin < b.xMax && a.xMax > b.xMin;
                    if (across && body.velocity.y <= 0 && a.yMin + fell >= b.yMax - 0.001f && a.yMin < b.yMax)
                    {
                        t.position = t.position + new Vector3(0, b.yMax - a.yMin, 0);
                        body.velocity = new Vector2(body.velocity.x, 0);
                    }
                    else if (Overlap(a, b, 0))
                    {
                        float dx = a.xMin + a.xMax > b.xMin + b.xMax ? b.xMax - a.xMin : b.xMin - a.xMax;
                        t.position = t.position + new Vector3(dx, 0, 0);
                    }
                }
        }

        static bool Overlap(Collider2D.Rect a, Collider2D.Rect b, float margin) =>
            a.xMin < b.xMax + margin && a.xMax > b.xMin - margin && a.yMin < b.yMax + margin && a.yMax > b.yMin - margin;

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (self.gameObject.Live && self.gameObject.activeInHierarchy)
                    self.gameObject.SendMessage(message, message == "OnCollisionEnter2D" ? new Collision2D { gameObject = other.gameObject } : other);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s in this stub, so every frame advances time and bodies by the same step;
        /// Unity's deltaTime changes from frame to frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKey(string name) => held.Contains(name);
    }

    public static class Screen
    {
        /// <summary>Set by the start, as the window would be.</summary>
        public static int width = 1920, height = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// Only sets the flag that the start's loop reads; a Unity build would close.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }
}
