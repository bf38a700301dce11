/*
 * Acts as a hub of static game events. One scene instance exposes methods that UI or game code
 * calls, and each method raises its event only when something has subscribed, because invoking an
 * empty event would throw. Some raisers also play a sound first, and GameOver requests a
 * screenshot before notifying listeners; the share feature later reads that file from disk. The
 * events are static and outlive any instance, so subscribers must detach themselves, as
 * UIScreenController does in OnDisable.
 */
using UnityEngine;

namespace MimeMex{
public class EventManager : MonoBehaviour {
    
    public delegate void StartGameEvent();
    public static event StartGameEvent OnStartGame;

    public delegate void RestartGameEvent();
    public static event RestartGameEvent OnRestartGame;

    public delegate void PauseGameEvent();
    public static event PauseGameEvent OnPauseGame;

    public delegate void ResumeGameEvent();
    public static event ResumeGameEvent OnResumeGame;

    public delegate void ReviveEvent();
    public static event ReviveEvent OnRevive;

    public delegate void BackToMenuEvent();
    public static event BackToMenuEvent OnBackToMenu;

    public delegate void BuyItemEvent();
    public static event BuyItemEvent OnItemBought;

    public delegate void GameOverEvent();
    public static event GameOverEvent OnGameOver;

    public delegate void EntitiesEvent();
    public static event EntitiesEvent OnOpenEntities;

    public delegate void CoinEvent(int coin);
    public static event CoinEvent OnCoinAdded;

    // ********************************************************

    public delegate void ScoreEvent(int score);
    public static event ScoreEvent OnScoreAdded;

    public static event ScoreEvent OnScoreUpdated;

    /// <summary>
    /// Set by the first EventManager to wake. Later copies destroy their own GameObject, so this
    /// keeps pointing at the original.
    /// </summary>
    public static EventManager instance;

    // ********************************************************

    public delegate void WatchAdResultEvent(string tag, bool success);
    public static event WatchAdResultEvent OnWatchAdEnded;

    void Awake() {
        if (EventManager.instance == null) {
            EventManager.instance = this;
        } else {
            GameObject.Destroy(this.gameObject);
        }
    }

    public void StartGame() {
        if (EventManager.OnStartGame != null) {
            EventManager.OnStartGame();
        }
    }

    public void RestartGame() {
        if (EventManager.OnRestartGame != null) {
            EventManager.OnRestartGame();
        }
    }

    public void PauseGame() {
        if (EventManager.OnPauseGame != null) {
            EventManager.OnPauseGame();
        }
    }

    public void ResumeGame() {
        if (EventManager.OnResumeGame != null) {
            EventManager.OnResumeGame();
        }
    }

    public void Revive() {
        if (EventManager.OnRevive != null) {
            EventManager.OnRevive();
        }
    }

    public void BackToMenu() {
        if (EventManager.OnBackToMenu != null) {
            EventManager.OnBackToMenu();
        }
    }

    public void BuyItem() {
        if (OnItemBought != null) {
            OnItemBought();
        }
    }

    public void GameOver() {
        // Needs both SoundManager.instance and NativeShare.instance to be set, because both are
        // called without a null check before any listener runs.
        SoundManager.instance.PlaySound(AudioClipType.GameOver);
        NativeShare.instance.TakeScreenshot();

        if (EventManager.OnGameOver != null) {
            EventManager.OnGameOver();
        }
    }

    public void OpenEntities() {
        if (EventManager.OnOpenEntities != null) {
            EventManager.OnOpenEntities();
        }
    }

    /// <summary>
    /// Requires SoundManager.instance to exist, since the sound plays unconditionally before the
    /// subscriber check.
    /// </summary>
    public void AddCoin(int coin) {
        SoundManager.instance.PlaySound(AudioClipType.Coin);
        if (EventManager.OnCoinAdded != null) {
            EventManager.OnCoinAdded(coin);
        }
    }

    /// <summary>
    /// Raises the same OnCoinAdded event as AddCoin; only the sound played differs.
    /// </summary>
    public void TakeRawardedCoin(int coin) {
        SoundManager.instance.PlaySound(AudioClipType.EarnCoin);
        if (EventManager.OnCoinAdded != null) {
            EventManager.OnCoinAdded(coin);
        }
    }

    /// <summary>
    /// AddScore and UpdateScore share a sound but feed separate events, so a listener must
    /// subscribe to the one matching the value it expects.
    /// </summary>
    public void AddScore(int score) {
        SoundManager.instance.PlaySound(AudioClipType.Score);
        if (EventManager.OnScoreAdded != null) {
            EventManager.OnScoreAdded(score);
        }
    }

    public void UpdateScore(int currentScore) {
        SoundManager.instance.PlaySound(AudioClipType.Score);
        if (EventManager.OnScoreUpdated != null) {
            EventManager.OnScoreUpdated(currentScore);
        }
    }

    /// <summary>
    /// Forwards the tag and result unchanged to OnWatchAdEnded, and plays no sound.
    /// </summary>
    public void EndOfWatchAd(string tag, bool success) {
        if (EventManager.OnWatchAdEnded != null) {
            EventManager.OnWatchAdEnded(tag, success);
        }
    }
}
}
