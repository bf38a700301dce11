/*
 * Keeps the last and best scores in PlayerPrefs. Setting LastScore raises Highscore when it is
 * beaten, and raising Highscore also submits it to the leaderboard.
 */
using UnityEngine;
using GameAnalyticsSDK;

namespace MimeMex{
public class ScoreManager : MonoBehaviour {
    // Singleton Instance
    public static ScoreManager instance = null;

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
        }
    }

    public int Highscore {
        get
        {
            return PlayerPrefs.GetInt("HighScore");
        }
        private set {
            PlayerPrefs.SetInt("HighScore", value);
            SocialPlatformsManager.instance.SendHighscore(value, null);
        }
    }

    public int LastScore {
        get {
            return PlayerPrefs.GetInt("LastScore", 0);
        }
        set {
            PlayerPrefs.SetInt("LastScore", value);
            // Only a strictly greater score counts: with a best of 40, a score of 55 updates and
            // submits both, while 40 or 30 changes only LastScore.
            if(value > Highscore){
                Highscore = value;
            }
        }
    }
}
}
