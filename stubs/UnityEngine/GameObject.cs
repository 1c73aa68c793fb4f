// Stand-in of the Unity engine for running these scripts headless: GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Engine.SceneData scene;   // set on roots only
        [NonSerialized] internal bool self = true;
        readonly Transform tr;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool asRoot)
        {
            nm = name ?? "";
            var prev = Engine.constructing;
            Engine.constructing = this;
            // Every object gets a RectTransform here, while Unity gives a new GameObject a plain
            // Transform.
            try { tr = new RectTransform(); } finally { Engine.constructing = prev; }
            components.Add(tr);
            if (asRoot) { scene = Engine.NewObjectScene(); scene.roots.Add(this); }
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = tr; t != null; t = t.parent)
                    if (!t.gameObject.self) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            // Unity's GetComponent gives null when no component matches, but this stub adds a
            // component of any type Engine.Blankable accepts.
            if (Engine.Blankable(typeof(T))) return (T)(object)AddComponent(typeof(T));
            return default;
        }

        internal Component Find(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && Find(rc.type) == null) AddComponent(rc.type);
            var c = Engine.Create(this, type);
            if (c is MonoBehaviour mb && !Engine.deferring && activeInHierarchy) Engine.Wake(mb);
            return c;
        }

        // calls the method of that name taking the value on each component of the object that has one
        public void SendMessage(string methodName, object value)
        {
            // A missing receiver is silent here, while Unity's SendMessage by default logs an
            // error.
            foreach (var c in components.ToArray())
                c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { value.GetType() }, null)?.Invoke(c, new[] { value });
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (var root in Engine.Roots())
                {
                    if (root.nm != first) continue;
                    var t = i < 0 ? root.tr : root.tr.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in Engine.AllObjects(true))
                if (go.nm == name) return go;
            return null;
        }
    }
}
