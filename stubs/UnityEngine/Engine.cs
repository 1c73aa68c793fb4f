// Stand-in of the Unity engine for running these scripts headless: the runtime (lifecycle, frame loop, coroutines, scenes, cloning, blank scene content).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class SceneData
        {
            internal string name;
            internal bool loaded = true;
            internal readonly List<GameObject> roots = new List<GameObject>();
        }

        internal struct Pending { internal MonoBehaviour owner; internal string method; internal float due; }

        static readonly Assembly engineAsm = typeof(Engine).Assembly;
        static readonly HashSet<Type> blankable = new HashSet<Type> {
            typeof(Text), typeof(Image), typeof(Button), typeof(Selectable), typeof(Animator), typeof(AudioSource),
            typeof(Outline), typeof(Shadow), typeof(CanvasGroup), typeof(GridLayoutGroup), typeof(ScrollRect) };
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static GameObject constructing;
        internal static bool deferring, lenient = true;
        internal static SceneData loading, activeScene, ddol;
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<Action> sceneOps = new List<Action>();
        internal static readonly List<MonoBehaviour> updatables = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int frame;
        internal static double lastFrame;

        internal static SceneData DontDestroyScene { get { return ddol ?? (ddol = new SceneData { name = "DontDestroyOnLoad" }); } }

        internal static SceneData NewObjectScene()
        {
            if (loading != null) return loading;
            if (activeScene == null) { activeScene = new SceneData { name = "" }; scenes.Add(activeScene); }
            return activeScene;
        }

        internal static List<GameObject> Roots()
        {
            var list = scenes.SelectMany(s => s.roots).ToList();
            if (ddol != null) list.AddRange(ddol.roots);
            return list;
        }

        internal static List<GameObject> AllObjects(bool activeOnly)
        {
            var list = new List<GameObject>();
            foreach (var r in Roots()) Collect(r, list, activeOnly);
            return list;
        }

        static void Collect(GameObject g, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !g.self) return;
            list.Add(g);
            foreach (var c in g.transform.children) Collect(c.gameObject, list, activeOnly);
        }

        internal static bool Blankable(Type t) { return lenient && blankable.Contains(t); }

        // ---- lifecycle ----

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            EngineHost.Errors.Add(e);
            Console.WriteLine(e);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t.Assembly != engineAsm; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // Awake and Update included; Unity lets Start be a coroutine but reports a script
                // error for an Awake or Update that is one.
                if (m.Invoke(mb, null) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e); }
        }

        internal static Component Create(GameObject go, Type type)
        {
            var prev = constructing;
            constructing = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type); } finally { constructing = prev; }
            go.components.Add(c);
            // Only a behaviour with Start or Update joins the frame list, and Frame calls only
            // those two methods; Unity also calls FixedUpdate and LateUpdate every frame, which
            // nothing in this file does.
            if (c is MonoBehaviour mb && (Method(type, "Start") != null || Method(type, "Update") != null)) updatables.Add(mb);
            return c;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.live) return;
            mb.live = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            if (!now) Deactivate(go);
            else if (!deferring) Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Enable(mb);
                }
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.self && go.activeInHierarchy) Activate(t.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb); }
            foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines)
                if (c.owner == mb) c.done = true;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; LogException(e); return; }
            if (c.done) return;
            int f = frame;
            Func<bool> cond;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: { float t = Time.time + w.seconds; cond = () => Time.time >= t; break; }
                case WaitForSecondsRealtime w: { float t = Time.realtimeSinceStartup + w.seconds; cond = () => Time.realtimeSinceStartup >= t; break; }
                case Coroutine child: cond = () => child.done; break;
                case AsyncOperation op: cond = () => op.isDone; break;
                case WWW www: cond = () => www.isDone; break;
                case IEnumerator e: { var child = Run(c.owner, e); cond = () => child.done; break; }
                default: cond = null; break;
            }
            // Every yield waits at least until the next frame. A value with no case above, such as
            // WaitForEndOfFrame or WaitForFixedUpdate, simply resumes next frame here, while Unity
            // resumes it at the end of the same frame or after the next physics step.
            c.ready = cond == null ? (Func<bool>)(() => frame > f) : () => frame > f && cond();
        }

        // ---- frame ----

        internal static void Frame()
        {
            frame++;
            double now = Time.clock.Elapsed.TotalSeconds;
            Time.dt = (float)Math.Min(now - lastFrame, 1 / 3.0);
            lastFrame = now;
            Time.time += Time.dt;
            Time.smooth = Time.smooth == 0 ? Time.dt : Time.smooth + (Time.dt - Time.smooth) * 0.2f;
            Input.NextFrame();

            var ops = sceneOps.ToArray();
            sceneOps.Clear();
            foreach (var op in ops) op();

            foreach (var mb in updatables.ToArray())
                if (Running(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in updatables.ToArray())
                if (Running(mb) && mb.started) Call(mb, "Update");

            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && c.owner.destroyed) c.done = true;
                if (!c.done && (c.ready == null || c.ready())) Step(c);
            }
            coroutines.RemoveAll(c => c.done);

            var due = invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToList();
            invokes.RemoveAll(p => p.due <= Time.time);
            foreach (var p in due)
            {
                if (p.owner.destroyed) continue;
                if (Method(p.owner.GetType(), p.method) == null)
                    Debug.Log("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
                else Call(p.owner, p.method);
            }

            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            updatables.RemoveAll(mb => mb.destroyed);
        }

        static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g, all, false);
                var mbs = all.SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();
                foreach (var mb in mbs) Disable(mb);
                foreach (var mb in mbs) if (mb.awoken) Call(mb, "OnDestroy");
                var t = g.transform;
                if (t.par != null) t.par.children.Remove(t);
                else g.scene?.roots.Remove(g);
                t.par = null;
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                }
                foreach (var mb in mbs) Forget(mb);
            }
            else if (o is Component c)
            {
                // A Transform is left in place without any message; Unity also refuses, but logs
                // an error telling the caller to destroy the GameObject instead.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            invokes.RemoveAll(p => p.owner == mb);
        }

        // ---- scenes ----

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.ToArray()) UnloadScene(s);
                activeScene = null;
            }
            var sd = new SceneData { name = name };
            scenes.Add(sd);
            if (activeScene == null) activeScene = sd;
            loading = sd;
            deferring = true;
            try
            {
                EngineHost.builders[name](new Scene(sd));
                Fill(sd);
            }
            catch (Exception e) { LogException(e); }
            finally { deferring = false; loading = null; }
            // An EventSystem is added after every load that lacks one; Unity never creates one by
            // itself, so there a scene without one gets no UI input.
            if (EventSystem.current == null) EventSystem.current = new GameObject("EventSystem", false).AddComponent<EventSystem>();
            foreach (var r in sd.roots.Concat(DontDestroyScene.roots).ToArray())
                if (r.self && !r.destroyed) Activate(r);
        }

        internal static void UnloadScene(SceneData sd)
        {
            foreach (var r in sd.roots.ToArray()) DestroyNow(r);
            sd.loaded = false;
            scenes.Remove(sd);
            if (activeScene == sd) activeScene = scenes.FirstOrDefault();
        }

        // ---- serialized fields, Instantiate, blank content ----

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t == typeof(AnimationCurve)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == engineAsm) return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !t.IsAbstract && !t.IsGenericType;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Fields the clone copies: every engine field not marked [NonSerialized], and the scripts' serialized fields.</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly == engineAsm || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType)) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 pos, Quaternion rot) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned here; Unity's Instantiate also copies
            // other objects, such as ScriptableObjects.
            if (src == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            root.nm = src.nm + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c)
                    foreach (var f in Fields(c.GetType())) f.SetValue(kv.Value, Remap(f.GetValue(c), map));
            if (parent != null) root.transform.SetParent(parent, false);
            else { root.scene = NewObjectScene(); root.scene.roots.Add(root); }
            if (placed) { root.transform.position = pos; root.transform.rotation = rot; }
            if (!deferring && root.activeInHierarchy) Activate(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.nm, false) { self = src.self };
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = Create(g, c.GetType());
            foreach (var t in src.transform.children)
            {
                var k = CloneTree(t.gameObject, map).transform;
                k.par = g.transform;
                g.transform.children.Add(k);
            }
            return g;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
            if (v is Array a)
            {
                var b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            // A [Serializable] class value falls through unchanged, so the original and the clone
            // share one instance, and a copied list shares its elements. Unity copies such fields
            // by value, which gives the clone its own copy.
            return v;
        }

        const int MaxBlankDepth = 4;

        /// <summary>
        /// No scene files exist: serialized references the builder left null get blank objects (a child named after the
        /// field), project components already in a loaded scene are reused, and null arrays, lists and strings become empty.
        /// </summary>
        static void Fill(SceneData s)
        {
            var all = new List<(Component c, int depth)>();
            var objs = new List<GameObject>();
            foreach (var r in s.roots.ToArray()) Collect(r, objs, false);
            foreach (var g in objs) foreach (var c in g.components) all.Add((c, 0));
            for (int i = 0; i < all.Count; i++)
            {
                var (c, depth) = all[i];
                if (c.GetType().Assembly == engineAsm) continue;
                foreach (var f in Fields(c.GetType()))
                {
                    if (f.DeclaringType.Assembly == engineAsm) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(c);
                    if (v != null) continue;
                    // Here an unassigned reference may get a reused component or a new blank
                    // child; in Unity an unassigned serialized reference stays null, and using it
                    // throws.
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (depth >= MaxBlankDepth || f.IsDefined(typeof(HideInInspector), false)) continue;
                        var b = Blank(ft, f.Name, c, all, depth + 1);
                        if (b != null) f.SetValue(c, b);
                    }
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) f.SetValue(c, "");
                    else if (!ft.IsAbstract && !ft.IsValueType && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        static Object Blank(Type ft, string name, Component owner, List<(Component c, int depth)> all, int depth)
        {
            if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly != engineAsm)
            {
                var found = all.Find(x => ft.IsInstanceOfType(x.c)).c;
                if (found == null)
                    foreach (var g in AllObjects(false))
                        if ((found = g.Find(ft)) != null) break;
                if (found != null) return found;
            }
            if (ft.IsAbstract || ft == typeof(MonoBehaviour) || ft == typeof(Behaviour) || ft == typeof(Component) || ft == typeof(Object)) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var g = new GameObject(name, false);
                g.transform.par = owner.transform;
                owner.transform.children.Add(g.transform);
                Object r = g;
                if (typeof(Transform).IsAssignableFrom(ft)) r = g.transform;
                else if (ft != typeof(GameObject)) r = g.AddComponent(ft);
                foreach (var c in g.components) all.Add((c, depth));
                return r;
            }
            var o = (Object)Activator.CreateInstance(ft, true);
            o.nm = name;
            return o;
        }
    }
}
