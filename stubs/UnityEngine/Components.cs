// Stand-in for the engine (UnityEngine): camera, renderers, mesh, animator, immediate GUI, gizmos,
// the speaker (AudioSource) and the phone's share sheet (AndroidJavaClass / AndroidJavaObject).
// Nothing is drawn or played: only the members the game's scripts call, keeping their values.
// Not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public float characterSize = 1;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public Color32[] colors32;

        public void MarkDynamic() { }

        public void RecalculateBounds() { }

        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component { }

    /// <summary>Remembers the last state played and the parameters set.</summary>
    public class Animator : Behaviour
    {
        public string state;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName) { state = stateName; }

        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    /// <summary>The speaker's stand-in: logs each clip played.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("AudioSource: plays " + (clip == null ? "nothing" : clip.name)); }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The last text drawn by Label.</summary>
        public static string lastLabel;

        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>
    /// The phone's share sheet stand-in: an object records the calls made on it, and
    /// startActivity prints what would be shared.
    /// </summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Share sheet: " + methodName + " " + string.Join(", ", args));
        }

        public override string ToString() { return className + (calls.Count > 0 ? " [" + string.Join(", ", calls) + "]" : ""); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(string) ? (T)(object)fieldName : (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
