/*
 * Wraps the social platform API for sign-in, leaderboard scores and achievements. A PlayerPrefs
 * flag remembers whether the player was signed in, so Start silently signs in again only for
 * players who were. Pausing updates that flag from the live state. The leaderboard and achievement
 * screens sign in on demand and open only on success.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;

namespace MimeMex{
public class SocialPlatformsManager : MonoBehaviour {
    public static SocialPlatformsManager instance;

    [HideInInspector]
    public string leaderboardID;

    private bool IsAuthenticated {
        get {
            return Social.localUser.authenticated;
        }
    }

    /// <summary>
    /// Stored as 1 or 0; a missing key reads as signed out.
    /// </summary>
    public bool isLogedin {
        set {
            PlayerPrefs.SetInt("Logedin", value ? 1 : 0);
        }
        get {
            return PlayerPrefs.GetInt("Logedin", 0) == 1;
        }
    }

    void Awake() {
        if (SocialPlatformsManager.instance == null) {
            SocialPlatformsManager.instance = this;
        } else {
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Records the live sign-in state when the app goes to the background. A player who is not
    /// signed in at that point is not signed in automatically on the next launch.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            isLogedin = IsAuthenticated;
        }
    }

    void Start() {
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        leaderboardID = "YOUR_LEADERBOARD_ID";
        if (isLogedin) {
            Authenticate();
        }
    }

    /// <summary>
    /// Authenticate the specified callback.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void Authenticate(Action<bool> callback = null) {
        // When the player is already signed in nothing runs, so the callback is not invoked. A
        // failed attempt leaves the stored flag unchanged.
        if (!IsAuthenticated) {
            Social.localUser.Authenticate(success => {
                if (success) {
                    GamePhoDebug.Log("Login successful!");
                    isLogedin = true;
                } else {
                    GamePhoDebug.LogWarning("Failed to sign in with Google Play Games.");
                }
                if (callback != null) {
                    callback(success);
                }
            });
        }
    }

    /// <summary>
    /// Sends the highscore.
    /// </summary>
    public void SendHighscore(int score, Action<bool> callback=null) {
        // Submits only when signed in; scores set while signed out are not queued.
        if (IsAuthenticated) {
            Social.ReportScore(score, leaderboardID, sended => {
            });
        }
    }

    /// <summary>
    /// Shows the leaderboard.
    /// </summary>
    public void ShowLeaderboard() {
        if (IsAuthenticated) {
            Social.ShowLeaderboardUI();
        } else {
            // Pushes the stored best score before opening the board, because scores reached while
            // signed out were not submitted.
            Authenticate(authResult => {
                if (authResult) {
                    SendDatasToStore();
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }
    /// <summary>
    /// Shows the achievements.
    /// </summary>
    public void ShowAchievements() {
        if (IsAuthenticated) {
            Social.ShowAchievementsUI();
        } else {
            Authenticate(auth => {
                if (auth) {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    public void ReportProgress(string achievemetId, float progress) {
        if (IsAuthenticated) {
            Social.ReportProgress(achievemetId, progress, sended => {
                if (sended) {
                    GamePhoDebug.Log("achivement progress : SUCCESS");
                } else {
                    GamePhoDebug.Log("achivement progress : FAIL");
                }
                
            });
        }
    }

    public void SendDatasToStore() {
        SendHighscore(ScoreManager.instance.Highscore);
    }

    /// <summary>
    /// Marks as complete, at progress 100, each achievement whose threshold is at most count. For
    /// example, {"a":10,"b":50} with count 20 reports only "a".
    /// </summary>
    void ReportListedAchievements(Dictionary<string, int> dict, int count) {
        foreach (KeyValuePair<string, int> entry in dict) {
            if (entry.Value <= count) {
                ReportProgress(entry.Key, 100);
            }
        }
    }
}
}
