// Stand-in for the engine's player loop, which can't be had here: what loading a scene and each frame do
// (Awake, OnEnable, Start, FixedUpdate, Update, invokes, coroutines, destroys), with a reset for the tests.
// The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Pending : Coroutine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public float at;
            public bool endOfFrame;
            public int frame;
        }

        public static readonly List<string> Log = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Pending> routines = new List<Pending>(), invokes = new List<Pending>();
        internal static bool loading;
        static int frame;

        public static void Report(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            Log.Clear();
            Time.timeScale = 1;
            Input.touches = new Touch[0];
            Soomla.Store.StoreEvents.OnSoomlaStoreInitialized = null;
            Soomla.Store.StoreEvents.OnMarketPurchase = null;
            Soomla.Store.VirtualGoodsStorage.balances.Clear();
        }

        // Builds a scene: nothing wakes until all of it is there, as when the engine loads one.
        public static void Load(Action build)
        {
            loading = true;
            build();
            loading = false;
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null) Refresh(g);
        }

        // Marks a hierarchy as a prefab: an asset that only its copies bring into play.
        public static void Prefab(GameObject g)
        {
            g.asset = true;
            foreach (Transform c in g.transform.children) Prefab(c.gameObject);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 1 / 60f) Frame();
        }

        public static void Frame(float dt = 1 / 60f)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.time += dt * Time.timeScale;
            Each("Start");
            Each("FixedUpdate");
            Each("Update");
            foreach (Pending p in invokes.ToArray())
                if (p.at <= Time.time && invokes.Remove(p)) Call(p.owner, p.name, null, out _);
            Step(false);
            Step(true);
            foreach (GameObject g in objects.Where(o => o.dying).ToArray())
            {
                Refresh(g);
                foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) Call(b, "OnDestroy", null, out _);
                invokes.RemoveAll(p => p.owner.gameObject == g);
                objects.Remove(g);
                g.transform.parent = null;
            }
            Input.touches = new Touch[0];
            Input.keyDown = null;
        }

        // Start before a script's first Update, then FixedUpdate and Update on the started ones.
        static void Each(string method)
        {
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                if (b.running && !b.gameObject.dying && (method == "Start") != b.started)
                {
                    b.started = true;
                    Call(b, method, null, out _);
                }
        }

        // Wakes and enables what has come into play, disables what has left it.
        internal static void Refresh(GameObject g)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
            {
                bool live = g.live && !loading && g.activeInHierarchy;
                if (live && !b.awake)
                {
                    b.awake = true;
                    Call(b, "Awake", null, out _);
                }
                if (live && b.enabled == b.running || !live && !b.running) continue;
                b.running = !b.running;
                Call(b, b.running ? "OnEnable" : "OnDisable", null, out _);
            }
            if (!g.activeInHierarchy || !g.live) routines.RemoveAll(r => r.owner.gameObject == g);
            foreach (Transform c in g.transform.children.ToArray()) Refresh(c.gameObject);
        }

        internal static void Destroy(GameObject g)
        {
            g.dying = true;
            foreach (Transform c in g.transform.children) Destroy(c.gameObject);
        }

        // A deep copy of the hierarchy, with references inside it pointed at the copy.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            void Collect(GameObject g)
            {
                map[g] = g.Copy();
                foreach (Component c in g.components) map[c] = c.Copy();
                foreach (Transform c in g.transform.children) Collect(c.gameObject);
            }
            Collect(original);
            foreach (Object copy in map.Values)
                for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Map(f.GetValue(copy), map));
            var root = (GameObject)map[original];
            root.name += "(Clone)";
            foreach (GameObject g in map.Values.OfType<GameObject>())
            {
                g.asset = false;
                objects.Add(g);
            }
            Refresh(root);
            return root;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (!(value is IList list)) return value;
            IList copies = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
            for (int i = 0; i < copies.Count; i++) copies[i] = Map(copies[i], map);
            return copies;
        }

        internal static Pending Start(MonoBehaviour owner, string name, IEnumerator routine)
        {
            if (routine == null) return null;
            var r = new Pending { owner = owner, name = name, routine = routine };
            routines.Add(r);
            Advance(r);
            return r;
        }

        // Resumes what waits for this point of the frame; a routine runs once a frame at most, but
        // WaitForEndOfFrame resumes in the frame that it was asked in.
        static void Step(bool endOfFrame)
        {
            foreach (Pending r in routines.ToArray())
                if (r.endOfFrame == endOfFrame && (endOfFrame || r.frame != frame) && r.at <= Time.time && routines.Contains(r))
                    Advance(r);
        }

        static void Advance(Pending r)
        {
            r.frame = frame;
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e)
            {
                Report("error: " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.endOfFrame = r.routine.Current is WaitForEndOfFrame;
            r.at = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        // Calls a method by name, private ones too, as the engine does; what it throws is logged, as on
        // the engine's console.
        internal static object Call(object target, string method, object arg, out bool found)
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
            found = m != null;
            try { return m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                Report("error: " + e.InnerException);
                return null;
            }
        }
    }
}
