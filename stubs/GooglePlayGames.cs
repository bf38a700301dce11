// Stand-in for the sign-in service's platform (GooglePlayGames): activation only; signing in goes
// through the engine's Social stand-in.
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static void Activate() { Debug.Log("PlayGamesPlatform: activated"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Only imported by the scripts.</summary>
    public static class CommonTypes { }
}
