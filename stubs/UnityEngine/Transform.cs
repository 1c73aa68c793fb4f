// Stand-in of the Unity engine for running these scripts headless: Transform and RectTransform (the scene graph).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform par;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        /// <summary>
        /// Internal here, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { var s = par == null ? Vector3.one : par.lossyScale; return new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z); }
        }

        public Vector3 position
        {
            get { return par == null ? lp : par.TransformPoint(lp); }
            set { lp = par == null ? value : par.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.FromEuler(value); } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var s = lossyScale;
            return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public Transform parent { get { return par; } set { SetParent(value); } }

        internal Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var g = gameObject;
            bool was = g.activeInHierarchy;
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            var sc = root.gameObject.scene;
            if (par != null) par.children.Remove(this);
            else g.scene?.roots.Remove(g);
            g.scene = null;
            par = p;
            if (p != null) p.children.Add(this);
            else { g.scene = sc ?? Engine.NewObjectScene(); g.scene.roots.Add(g); }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            Engine.ActiveChanged(g, was);
        }

        public int GetSiblingIndex() { return par != null ? par.children.IndexOf(this) : gameObject.scene.roots.IndexOf(gameObject); }

        public void SetSiblingIndex(int index)
        {
            if (par == null)
            {
                var r = gameObject.scene.roots;
                r.Remove(gameObject);
                r.Insert(Math.Max(0, Math.Min(index, r.Count)), gameObject);
                return;
            }
            par.children.Remove(this);
            par.children.Insert(Math.Max(0, Math.Min(index, par.children.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // With Engine.lenient set, an index past the end is filled by creating empty children
            // here; Unity creates nothing and throws this exception for any out-of-range index.
            while (index >= children.Count && Engine.lenient)
                new GameObject("GameObject").transform.SetParent(this, false);
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.nm == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Plain independent values here; in Unity offsetMin and offsetMax are derived from the
        /// anchors, anchoredPosition and sizeDelta, so setting one of them changes the others.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
