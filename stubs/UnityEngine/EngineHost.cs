/*
 * Stand-in only (Unity has no such class): the host program's side of the engine stand-in.
 * The start (play/) registers scenes and prefabs here, wires scenes, feeds input and runs frames.
 * It also holds what the engine does behind the scenes: the MonoBehaviour lifecycle, coroutine
 * and Invoke stepping, Destroy at the end of the frame, scene loading and Instantiate's copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string activeScene = "", pendingScene;
        // Above zero while a scene is built (or a copy made): Awake/OnEnable wait until it is done.
        internal static int hold;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double at; }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The builder that SceneManager.LoadScene(name) runs after dropping the old scene's objects
        // (all but DontDestroyOnLoad ones). Awake/OnEnable of what it creates wait until it returns.
        // Scenes get build indexes in the order they are registered.
        public static void RegisterScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        // What Resources.Load(name) returns when no TextAsset file of that name exists (prefabs).
        public static void RegisterResource(string name, Object asset) => resources[name] = asset;

        // Turns a GameObject tree into a prefab: out of the scene, no lifecycle calls, not found by
        // FindObjectOfType; Instantiate (and the pool stand-in) copies it into the scene.
        // Make it a prefab before adding components outside a scene builder, or they wake at once.
        public static GameObject Prefab(GameObject go)
        {
            go.transform.up?.children.Remove(go.transform);
            go.transform.up = null;
            go.prefab = true;
            return go;
        }

        // The generic wiring step of DESIGN.md ("Scenes without scene files"): fills every null
        // public or [SerializeField] field of an engine or game object type under these roots.
        public static void Wire(params GameObject[] roots)
        {
            bool inPrefab = roots.Any(r => !r.InScene);
            var found = new Dictionary<Type, Component>();
            var scope = inPrefab ? roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)) : SceneObjects.SelectMany(g => g.components);
            foreach (var c in scope.ToList()) found.TryAdd(c.GetType(), c);
            var queue = roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToList();
            hold++;
            try
            {
                for (int i = 0; i < queue.Count; i++)
                    for (var t = queue[i].GetType(); t != null && !Core(t); t = t.BaseType)
                        foreach (var f in t.GetFields(Fields))
                        {
                            var ft = f.FieldType;
                            if (!Serialized(f) || f.IsDefined(typeof(HideInInspector)) || !typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract
                                || (Core(ft) && ft != typeof(Transform)) || f.GetValue(queue[i]) != null) continue;
                            Object v;
                            if (typeof(Component).IsAssignableFrom(ft))
                            {
                                bool game = typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly;
                                if (!game || !found.TryGetValue(ft, out var hit))
                                {
                                    hit = Child(queue[i], f.Name).AddComponent(ft);
                                    if (game) { found[ft] = hit; queue.Add(hit); }
                                }
                                v = hit;
                            }
                            else if (ft == typeof(GameObject)) v = Child(queue[i], f.Name);
                            else if (ft.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) == null) continue;
                            else { v = (Object)Activator.CreateInstance(ft, true); v.name = f.Name; }
                            f.SetValue(queue[i], v);
                        }
            }
            finally { hold--; }
            if (hold == 0) WakeAll();
        }

        static GameObject Child(Component owner, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            return g;
        }

        // Loads the first scene (as SceneManager.LoadScene does) and runs its first frame.
        public static void Start(string firstScene)
        {
            Load(firstScene);
            Frame(1 / 60f);
        }

        // Runs one frame of dt real seconds (Time.deltaTime = dt * Time.timeScale).
        public static void Frame(float dt)
        {
            mainThread.RunWaiting();
            Time.Advance(dt);
            Input.Advance();
            foreach (var b in behaviours.ToArray())
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            Each("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame != Time.frameCount && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.now < i.at || !i.owner.go.activeInHierarchy) continue;
                invokes.Remove(i);
                if (Method(i.owner.GetType(), i.method, 0) == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                else Call(i.owner, i.method);
            }
            Each("LateUpdate");
            Reap();
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                Load(s);
            }
        }

        // Runs frames for this many real seconds, Time advancing by the real time between frames.
        public static void Run(float seconds)
        {
            var clock = Stopwatch.StartNew();
            double last = 0, now;
            while (last < seconds && !QuitRequested)
            {
                double next = Math.Min(last + 1 / 60.0, seconds);
                while ((now = clock.Elapsed.TotalSeconds) < next) Thread.Sleep(TimeSpan.FromSeconds(next - now));
                Frame((float)(now - last));
                last = now;
            }
        }

        // Input the start feeds: a tap at a screen point (mouse button 0 down in one frame, up in the
        // next), a key press (down, then up).
        public static void Touch(Vector2 at = default)
        {
            Input.mousePosition = at;
            Input.Enqueue(true, KeyCode.None);
        }
        public static void Key(KeyCode key) => Input.Enqueue(false, key);

        // The player leaves the game (true) or comes back (false): OnApplicationPause(bool).
        public static void Pause(bool paused) => Send("OnApplicationPause", paused);

        // The game ends as Unity ends it: OnApplicationQuit, then PlayerPrefs written. The start
        // calls it when it stops (quit command, end of input, or QuitRequested after frames).
        public static void Quit()
        {
            Send("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // Set by Application.Quit.
        public static bool QuitRequested { get; set; }

        // Runs the host's loop as Unity's main thread. As Unity does, it sets a SynchronizationContext
        // there whose Post runs the callback on it between frames; a plain ContinueWith runs on a pool
        // thread beside the frames.
        public static void Host(Action main)
        {
            MainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            main();
        }

        // The thread that Host runs on (0 before it starts).
        internal static int MainThreadId;

        static readonly MainThread mainThread = new MainThread();

        class MainThread : SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback call, object state)> queue = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            // Runs all that wait, from inside a frame.
            internal void RunWaiting() { while (queue.TryDequeue(out var p)) p.call(p.state); }
        }

        // Live scene objects (roots and children), in creation order.
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => g.InScene);

        // ---- lifecycle ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // A message method of any accessibility, declared on the type or a base below MonoBehaviour.
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(Fields).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return methods[(type, name)] = m;
        }

        // Runs a message; an exception is logged and the game goes on, as in Unity.
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static void Send(string name, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.go.activeInHierarchy) Call(b, name, args);
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.on && b.go.activeInHierarchy;
        static void Each(string name) { foreach (var b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, name); }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!b.destroyed && b.on && !b.enabledRan && b.go.activeInHierarchy) { b.enabledRan = true; Call(b, "OnEnable"); }
        }

        // Every sleeping component on an active object: all Awakes, then the OnEnables.
        static void WakeAll()
        {
            var list = behaviours.Where(b => !b.destroyed && !b.awoken && b.go.activeInHierarchy).ToList();
            foreach (var b in list) if (!b.destroyed && !b.awoken && b.go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in list) if (!b.destroyed && b.go.activeInHierarchy) Wake(b);
        }

        // g's activeInHierarchy turned on (Awake/OnEnable) or off (OnDisable, coroutines stop), children too.
        internal static void Activated(GameObject g, bool on)
        {
            if (on && hold > 0) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy == on)
                {
                    if (on) Wake(b);
                    else
                    {
                        b.StopAllCoroutines();
                        if (b.enabledRan) { b.enabledRan = false; Call(b, "OnDisable"); }
                    }
                }
            foreach (var t in g.transform.children.ToArray()) if (t.go.self) Activated(t.go, on);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) { g.self = false; Activated(g, false); }
                Kill(g);
                g.transform.up?.children.Remove(g.transform);
            }
            else if (o is Transform) Debug.LogError($"Can't destroy Transform component of '{o.name}'.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    if (b.enabledRan) { b.enabledRan = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed) { b.StopAllCoroutines(); if (b.awoken) Call(b, "OnDestroy"); }
                c.destroyed = true;
            }
            g.destroyed = true;
            foreach (var t in g.transform.children.ToArray()) Kill(t.go);
        }

        // Destroy's work at the end of the frame.
        static void Reap()
        {
            var due = doomed.ToList();
            doomed.Clear();
            foreach (var d in due) DestroyNow(d);
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // SceneManager.LoadScene's work at the end of the frame.
        internal static void Load(string name)
        {
            var build = scenes.First(s => s.name == name).build;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.up == null && !g.keep && !g.prefab) DestroyNow(g);
            Compact();
            activeScene = name;
            Time.levelStart = Time.now;
            hold++;
            try { build(); }
            finally { hold--; }
            WakeAll();
            Reap();
        }

        // ---- coroutines ----

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.until;
                case WaitForSecondsRealtime _: return Time.real >= c.until;
                default: return true;
            }
        }

        // Runs a coroutine to its next yield; a yielded IEnumerator runs nested.
        internal static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; break; }
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); c.done = true; break; }
                if (c.done) break;
                if (!more) { c.stack.Pop(); continue; }
                if (e.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = e.Current;
                c.until = c.wait is WaitForSeconds w ? Time.now + w.seconds : c.wait is WaitForSecondsRealtime r ? Time.real + r.seconds : 0;
                break;
            }
            if (c.done) c.owner.routines.Remove(c);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            hold++;
            try
            {
                root = Make(src, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                foreach (var (s, d) in map.ToArray())
                    if (s is Component sc)
                    {
                        CopyFields(sc, d, map, 0);
                        if (sc is Behaviour sb) ((Behaviour)d).on = sb.on;
                    }
            }
            finally { hold--; }
            if (hold == 0 && root.activeInHierarchy) Activated(root, true);
            return original is Component oc ? (Object)map[oc] : root;
        }

        static GameObject Make(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { self = s.self, tag = s.tag };
            map[s] = g;
            foreach (var c in s.components) map[c] = g.AddComponent(c.GetType());
            g.transform.CopyLocal(s.transform);
            foreach (var t in s.transform.children)
            {
                var k = Make(t.go, map).transform;
                k.up = g.transform;
                g.transform.children.Add(k);
            }
            return g;
        }

        static bool Core(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        // A game type's serialized fields, or every field of an engine stand-in type, copied with
        // references into the copy remapped.
        static void CopyFields(object s, object d, Dictionary<object, object> map, int depth)
        {
            for (var t = s.GetType(); t != null && t != typeof(object) && !Core(t); t = t.BaseType)
            {
                bool game = t.Assembly != typeof(Object).Assembly;
                foreach (var f in t.GetFields(Fields))
                    if (!game || Serialized(f)) f.SetValue(d, Copy(f.GetValue(s), map, depth));
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object || depth > 8) return v;
            if (v is Delegate dl)
            {
                Delegate r = null;
                foreach (var x in dl.GetInvocationList())
                    r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var to) ? Delegate.CreateDelegate(x.GetType(), to, x.Method) : x);
                return r;
            }
            var t = v.GetType();
            switch (v)
            {
                case Array a when a.Rank == 1:
                    var na = Array.CreateInstance(t.GetElementType(), a.Length);
                    map[v] = na;
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return na;
                case IList l when t.IsGenericType:
                    var nl = (IList)Activator.CreateInstance(t);
                    map[v] = nl;
                    foreach (var x in l) nl.Add(Copy(x, map, depth + 1));
                    return nl;
                case IDictionary dict when t.IsGenericType:
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    map[v] = nd;
                    foreach (DictionaryEntry e in dict) nd[e.Key] = Copy(e.Value, map, depth + 1);
                    return nd;
            }
            if (!Plain(t)) return v;
            var n = t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, Type.EmptyTypes)?.Invoke(null) ?? RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // A field Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized],
        // of a type Unity serializes.
        internal static bool Serialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface && (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t));
        }

        // A [Serializable] type of the game or any engine stand-in type (not .NET's own collections).
        static bool Plain(Type t) => t.Assembly == typeof(Object).Assembly
            || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
    }
}
