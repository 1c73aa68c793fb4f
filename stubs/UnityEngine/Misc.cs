// Stand-in of the Unity engine for running these scripts headless: Time, Debug, Application, PlayerPrefs, Input, assets, display-only components, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float time, dt, smooth;
        internal static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get { return dt; } }
        public static float smoothDeltaTime { get { return smooth; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        internal static string ver = "1.0";

        public static string version { get { return ver; } }
        /// <summary>
        /// Fixed here, while Unity reads identifier and productName from the project's player
        /// settings.
        /// </summary>
        public static string identifier { get { return "com.terminal.client"; } }
        public static string productName { get { return "Terminal"; } }
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Only prints the URL, while Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Only sets a flag that EngineHost.RunUntil checks, while Unity shuts the player down.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    /// <summary>Kept in playerprefs.json in EngineHost.PrefsFolder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string File { get { return Path.Combine(EngineHost.PrefsFolder, "playerprefs.json"); } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, string>();
                return data;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(EngineHost.PrefsFolder);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(data));
        }

        internal static void Forget() { data = null; }

        /// <summary>
        /// Writes the file on every set and delete, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static string GetString(string key) { return Data.TryGetValue(key, out var v) ? v : ""; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
    }

    public enum KeyCode { C, D, I, L, R, Tab, Return, KeypadEnter, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), queued = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetKeyDown(string name)
        {
            switch (name)
            {
                case "enter": return GetKeyDown(KeyCode.KeypadEnter);
                case "return": return GetKeyDown(KeyCode.Return);
                case "up": return GetKeyDown(KeyCode.UpArrow);
                case "down": return GetKeyDown(KeyCode.DownArrow);
                case "left": return GetKeyDown(KeyCode.LeftArrow);
                case "right": return GetKeyDown(KeyCode.RightArrow);
            }
            return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        }

        /// <summary>
        /// A queued key is down and held for one frame and up in the next, so a press here never
        /// lasts longer, unlike a real key held in Unity.
        /// </summary>
        internal static void NextFrame()
        {
            up = held;
            held = down = queued;
            queued = new HashSet<KeyCode>();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }

    public sealed class Sprite : Object { internal Sprite() { } }
    public sealed class AudioClip : Object { internal AudioClip() { } }
    public sealed class AssetBundle : Object { internal AssetBundle() { } }

    // display only: they keep what is set and do nothing else
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void StopPlayback() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Canvas : Behaviour { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    // only imported by the scripts; a namespace needs a type to be importable
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
