// Stand-in of the Unity engine for running these scripts headless: Object, Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string nm = "";
        [NonSerialized] internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.nm : nm; }
            set { if (this is Component c && c.go != null) c.go.nm = value; else nm = value; }
        }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, false, default, default); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Engine.Clone(original, parent, true, position, rotation); }

        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            // For an object below the root, Unity only warns that DontDestroyOnLoad works on root
            // GameObjects; this stub moves the whole root hierarchy to the DontDestroyOnLoad scene
            // instead.
            var root = go.transform.root.gameObject;
            root.scene?.roots.Remove(root);
            root.scene = Engine.DontDestroyScene;
            root.scene.roots.Add(root);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.AllObjects(true))
                foreach (var c in go.components)
                    if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public Component() { go = Engine.constructing; }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components)
                        if (c is T r) return r;
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && !Engine.deferring)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }

        /// <summary>
        /// Internal here; Unity's isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
    }
}
