// Stand-in for the engine's scene loading (UnityEngine.SceneManagement): the host registers the
// scene's builder; LoadScene destroys every object and builds the scene again at the next frame.
// Not the engine's code.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds scene 0, as the host registers it.</summary>
        public static Action sceneBuilder;
        static bool pending;

        public static void LoadScene(int sceneBuildIndex) { pending = true; }

        internal static void LoadPending()
        {
            if (!pending) return;
            pending = false;
            Engine.Load(sceneBuilder);
        }

        internal static void Reset() { pending = false; }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Only imported by the scripts.</summary>
    public static class Profiler { }
}

namespace UnityEngine.Assertions
{
    /// <summary>Only imported by the scripts.</summary>
    public static class Assert { }
}
