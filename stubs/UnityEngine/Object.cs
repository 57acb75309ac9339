/*
 * Stand-in for UnityEngine's Object, GameObject, Component and Behaviour: names, fake null for
 * destroyed objects, Instantiate/Destroy/Find, active state and components. The lifecycle and
 * frame loop behind them live in EngineHost.cs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.go != null ? c.go.objName : objName;
            set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        // Unity's fake null: a destroyed object equals null and is false.
        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) { if (Alive(obj)) EngineHost.doomed.Add(obj); }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            // A call on a child keeps its whole root here; Unity warns that DontDestroyOnLoad
            // works only for root objects or components on them.
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent);

        // Components on active scene objects (disabled ones included), in creation order.
        static IEnumerable<Component> Live(Type type) => EngineHost.SceneObjects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
        public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        // Turning a woken MonoBehaviour on or off on an active object runs OnEnable / OnDisable.
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b && b.awoken && go.activeInHierarchy && b.enabledRan != value)
                {
                    b.enabledRan = value;
                    EngineHost.Call(b, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, keep, prefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform { go = this };
            this.components.Add(t);
            EngineHost.objects.Add(this);
            foreach (var c in components) AddComponent(c);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        // Out of the scene while under a prefab root (EngineHost.Prefab).
        internal bool InScene => !destroyed && !transform.root.gameObject.prefab;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.up == null ? !destroyed && !prefab : transform.up.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) EngineHost.Activated(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (transform.GetType() != type) transform.ReplaceWith((Transform)Activator.CreateInstance(type, true));
                return transform;
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !(transform is RectTransform)) AddComponent(typeof(RectTransform));
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineHost.behaviours.Add(b);
                if (activeInHierarchy && EngineHost.hold == 0) EngineHost.Wake(b);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.GetComponents<T>());
                foreach (var child in g.transform.children.ToArray()) Walk(child.go);
            }
            Walk(this);
            return list.ToArray();
        }
    }
}
