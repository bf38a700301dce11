// Stand-in for the engine (UnityEngine): time, screen, input, log, PlayerPrefs, Resources,
// Application and the inspector attributes, with only the members the game's scripts call.
// Not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    /// <summary>Each frame lasts 1/60 s of game time.</summary>
    public static class Time
    {
        internal static double timeValue;

        public static float deltaTime { get { return 1f / 60f; } }

        public static float realtimeSinceStartup { get { return (float)timeValue; } }

        internal static void Advance() { timeValue += 1.0 / 60.0; }

        internal static void Reset() { timeValue = 0; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape
    }

    /// <summary>Keys and the pointer, as the host presses them; a release is seen for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>The host presses (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else if (held.Remove(key)) released.Add(key);
        }

        /// <summary>The host moves the pointer and presses or releases button 0.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            if (down && !mouseHeld) mouseDown = true;
            if (!down && mouseHeld) mouseUp = true;
            mouseHeld = down;
        }

        internal static void EndFrame()
        {
            released.Clear();
            mouseDown = mouseUp = false;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mouseHeld = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }

        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }

        /// <summary>Pauses the editor; a built player goes on, and so does this stand-in.</summary>
        public static void Break() { }
    }

    /// <summary>Keeps its keys in a file under Application.persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(loadedFrom, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Loads the game's data files from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>Set as the player settings would.</summary>
        public static string productName { get; set; } = "Game";

        public static string bundleIdentifier { get; set; } = "com.example.game";

        /// <summary>The device's folder for the app's files; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { return dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName); }
            set { dataPath = value; }
        }

        public static void OpenURL(string url) { Debug.Log("Application: open " + url); }

        /// <summary>The renderer's stand-in: writes a blank placeholder image at the end of the frame.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Engine.afterFrame.Add(() =>
            {
                Directory.CreateDirectory(persistentDataPath);
                File.WriteAllBytes(path, Convert.FromBase64String(BlankPng));
                Debug.Log("Application: screenshot written to " + path);
            });
        }

        // A 1 x 1 white PNG.
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC";
    }
}
