// Stand-in of the Unity engine for running these scripts headless: the host API a start program or a test drives the engine with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        static string prefs = Path.Combine(Path.GetTempPath(), "unity-playerprefs");

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by scripts (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static string Version { set { Application.ver = value; } }

        /// <summary>Folder of the PlayerPrefs file.</summary>
        public static string PrefsFolder { get { return prefs; } set { prefs = value; PlayerPrefs.Forget(); } }

        /// <summary>The builder creates the scene's root objects (new GameObject, AddComponent) while the scene loads.</summary>
        public static void RegisterScene(string name, Action<Scene> build) { builders[name] = build; }

        /// <summary>Loads the first scene, as Unity loads scene 0.</summary>
        public static void Start(string firstScene)
        {
            Engine.lastFrame = Time.clock.Elapsed.TotalSeconds;
            Engine.LoadScene(firstScene, LoadSceneMode.Single);
        }

        public static void Frame() { Engine.Frame(); }

        public static void RunFor(float seconds) { RunUntil(() => false, seconds); }

        /// <summary>Runs frames (about 60 a second) until cond holds, the time is up or Quit was called; returns cond.</summary>
        public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!cond())
            {
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds || QuitRequested) return cond();
                var t0 = clock.Elapsed.TotalMilliseconds;
                Frame();
                int rest = (int)(1000 / 60.0 - (clock.Elapsed.TotalMilliseconds - t0));
                if (rest > 0) Thread.Sleep(rest);
            }
            return true;
        }

        /// <summary>GetKeyDown and GetKey in the next frame, GetKeyUp in the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.queued.Add(key); }

        /// <summary>
        /// A player's click: the first object from go upwards with pointer-click handlers gets them (Button.onClick when
        /// interactable, Toggle flips, IPointerClickHandler scripts), and the selection moves as a pointer press moves it.
        /// Returns false when nothing took the click.
        /// </summary>
        public static bool Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!go || !go.activeInHierarchy) return false;
            // a canvas group that lets rays through (a hidden header) takes no clicks
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<CanvasGroup>().Any(g => !g.blocksRaycasts)) return false;
            var es = EventSystem.current;
            if (es)
            {
                Selectable sel = null;
                for (var t = go.transform; t != null && sel == null; t = t.parent)
                    sel = t.gameObject.components.OfType<Selectable>().FirstOrDefault(s => s.isActiveAndEnabled);
                if (sel && sel.interactable) es.SetSelectedGameObject(sel.gameObject);
                else if (es.currentSelectedGameObject != (sel ? sel.gameObject : null)) es.SetSelectedGameObject(null);
            }
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.Where(c => c is IPointerClickHandler && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToArray();
                if (handlers.Length == 0) continue;
                foreach (IPointerClickHandler h in handlers)
                {
                    try { h.OnPointerClick(new PointerEventData(es) { button = button }); }
                    catch (Exception e) { Engine.LogException(e); }
                }
                return true;
            }
            return false;
        }

        /// <summary>Sets the InputField's text (onValueChanged fires when it changes).</summary>
        public static void Type(GameObject go, string text)
        {
            var f = go.GetComponent<InputField>();
            if (f == null) throw new ArgumentException(go.name + " has no InputField");
            try { f.text = text; } catch (Exception e) { Engine.LogException(e); }
        }

        /// <summary>"Root/Child/..." from the loaded scenes' roots, inactive objects too; null if absent.</summary>
        public static GameObject FindPath(string path)
        {
            int i = path.IndexOf('/');
            string first = i < 0 ? path : path.Substring(0, i);
            foreach (var r in Engine.Roots())
            {
                if (r.nm != first) continue;
                var t = i < 0 ? r.transform : r.transform.Find(path.Substring(i + 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>Enabled texts on objects active in hierarchy, in hierarchy order.</summary>
        public static IEnumerable<Text> ActiveTexts()
        {
            return Engine.AllObjects(true).SelectMany(g => g.components.OfType<Text>()).Where(t => t.enabled).ToList();
        }

        /// <summary>A blank asset (Sprite, AudioClip): the art of a scene the host builds, which can't be had here.</summary>
        public static T Blank<T>(string name) where T : Object { var o = (T)Activator.CreateInstance(typeof(T), true); o.name = name; return o; }

        /// <summary>Destroys everything and clears scenes, registrations, time, input and the other host state.</summary>
        public static void Reset()
        {
            foreach (var r in Engine.Roots()) Engine.DestroyNow(r);
            if (EventSystem.current) Engine.DestroyNow(EventSystem.current.gameObject);
            EventSystem.current = null;
            Engine.scenes.Clear();
            Engine.activeScene = Engine.loading = Engine.ddol = null;
            Engine.deferring = false;
            Engine.sceneOps.Clear();
            Engine.updatables.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.pendingDestroy.Clear();
            Engine.frame = 0;
            Engine.lastFrame = 0;
            builders.Clear();
            Time.clock.Restart();
            Time.time = Time.dt = Time.smooth = 0;
            Input.queued.Clear();
            Input.NextFrame();
            Input.NextFrame();
            QuitRequested = false;
            Errors.Clear();
            PlayerPrefs.Forget();
        }
    }
}
