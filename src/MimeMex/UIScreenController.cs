/*
 * Tracks which UI screen is shown and announces each change through the static OnScreenChanged
 * delegate, passing the new and previous types; listeners do the actual showing and hiding. It
 * follows EventManager's game events and keeps a PlayerPrefs session counter. It routes options,
 * sharing and external links to the SocialPlatformsManager, SoundManager and NativeShare
 * singletons, logging analytics design events along the way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GameAnalyticsSDK;

namespace MimeMex{
public class UIScreenController : MonoBehaviour {
    // Change Screen Event
    public delegate void ScreenChangeEvent(UIScreenType current, UIScreenType previous);
    /// <summary>
    /// This is a public static field rather than an event, so any code can assign it and replace
    /// every listener, not only add to it.
    /// </summary>
    public static ScreenChangeEvent OnScreenChanged = null;

    //backup
    private UIScreenType previousScreenType;
    private UIScreenType currentScreenType;

    public UIScreenType PreviousScreenType{
        get { return previousScreenType; }
    }

    public UIScreenType CurrentScreenType{
        get { return currentScreenType; }
    }

    /// <summary>
    /// Previous is always the screen set by the last call, even when the same type is set twice:
    /// Game followed by Game reports (Game, Game).
    /// </summary>
    public void ChangeScreen(UIScreenType type){
        previousScreenType = currentScreenType;
        currentScreenType = type;

        if (OnScreenChanged != null){
            OnScreenChanged(currentScreenType, previousScreenType);
        }
    }

    public static UIScreenController instance = null;
    /// <summary>
    /// Counts games started since launch or the last resume. It is reset on resume and not saved.
    /// </summary>
    private float playCount;

    string storePageURL = "http://www.google.com";


    void Awake() {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }

        DOTween.Init();
    }

    public int SessionCount {
        get {
            return PlayerPrefs.GetInt("SessionCount", 0);
        } private set {
            PlayerPrefs.SetInt("SessionCount", value);
        }
    }

    /// <summary>
    /// OnStartGame gets both OpenGame and MakeStart, so one start raises OnScreenChanged twice, the
    /// second time with Game as the previous screen.
    /// </summary>
    void OnEnable() {
        EventManager.OnStartGame += OpenGame;
        EventManager.OnResumeGame += MakeResume;
        EventManager.OnRestartGame += MakeRestart;
        EventManager.OnStartGame += MakeStart;
        EventManager.OnBackToMenu += OpenMainMenu;
        EventManager.OnGameOver += OpenGameOver;
        EventManager.OnItemBought += OpenBoughtItem;
        EventManager.OnOpenEntities += OpenEntities;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so the static events hold no reference to a
    /// disabled or destroyed controller.
    /// </summary>
    void OnDisable() {
        EventManager.OnStartGame -= OpenGame;
        EventManager.OnResumeGame -= MakeResume;
        EventManager.OnRestartGame -= MakeRestart;
        EventManager.OnStartGame -= MakeStart;
        EventManager.OnBackToMenu -= OpenMainMenu;
        EventManager.OnGameOver -= OpenGameOver;
        EventManager.OnItemBought -= OpenBoughtItem;
        EventManager.OnOpenEntities -= OpenEntities;
    }

    void Start() {
        // Replaces the initial value with the store page address built from the bundle identifier.
        // Anything shared before Start uses the initial value.
        storePageURL = "http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;

        // Counts this launch; each resume from the background counts as another session.
        SessionCount++;
        OpenMainMenu();
    }

    void OnApplicationPause(bool paused) {
        if (!paused) {
            SessionCount++;
            playCount = 0;
        }
    }

    //################################################
    //SCREEN FLOW
    //################################################
    public void OpenMainMenu() {
        ChangeScreen(UIScreenType.MainMenu);
    }

    public void OpenGame() {
        playCount++;
        GameAnalytics.NewDesignEvent("Play Button");
        
        ChangeScreen(UIScreenType.Game);
    }

    public void MakeStart() {
        ChangeScreen(UIScreenType.Game);
    }

    public void MakeResume() {
        ChangeScreen(UIScreenType.Game);
    }

    /// <summary>
    /// LoadScene takes effect on the next frame, so the Game screen change is announced in the
    /// scene being unloaded.
    /// </summary>
    public void MakeRestart() {
        SceneManager.LoadScene(0);
        ChangeScreen(UIScreenType.Game);
    }

    public void OpenPause(){
        ChangeScreen(UIScreenType.Pause);
    }

    public void OpenLoading() {
        ChangeScreen(UIScreenType.Loading);
    }

    public void OpenGameOver() {
        ChangeScreen(UIScreenType.GameOver);
    }

    public void OpenEntities(){
        ChangeScreen(UIScreenType.Shop);
    }

    public void OpenSettings() {
        ChangeScreen(UIScreenType.Settings);
    }

    public void OpenBoughtItem() {
        ChangeScreen(UIScreenType.Item);
    }

    //################################################
    //IAP
    //################################################
    public void HandleNoAds() {
    }

    public void HandleRestore() {
    }
    //################################################
    //OPTIONS
    //################################################

    //shows leaderboard
    public void ShowLeaderboard() {
        // Logs the analytics event before any sign-in that ShowLeaderboard may start, so it is
        // recorded even if sign-in fails.
        GameAnalytics.NewDesignEvent("ShowLeaderboard");
        SocialPlatformsManager.instance.ShowLeaderboard();
    }

    public void ShowAchievements() {
        SocialPlatformsManager.instance.ShowAchievements();
    }

    public void SoundToggle() {
        SoundManager.instance.SoundToggle();
    }

    public void EarnCoin() {
    }

    public void Revive() {
    }
    //################################################
    //SHARE
    //################################################
    public void OpenFacebookPage() {
        GameAnalytics.NewDesignEvent("OpenFacebookPage");
        Application.OpenURL("https://www.facebook.com/tellatix/");
    }

    public void OpenTwitterPage() {
        Application.OpenURL("https://twitter.com/");
    }

    public void OpenStorePage() {
        GameAnalytics.NewDesignEvent("OpenStoreforRate");
        Application.OpenURL(storePageURL);
    }

    // ******************************************************************* //

    ///<summary>Shares the last taken screenshot with a text.</summary>
    public void ShareScreenshot() {
        // Reuses the capture taken by EventManager.GameOver instead of making a new one, so the
        // image shows the game-over frame. If no file appears within five seconds, nothing is
        // shared.
        GameAnalytics.NewDesignEvent("ShareScreenshoot");
        NativeShare.instance.ShareScreenshotWithText("Hey! I scored " + ScoreManager.instance.LastScore + " in #" + Application.productName + "! It was awesome! " + storePageURL);
    }

    public void ShareGame() {
        GameAnalytics.NewDesignEvent("Share Game");
        NativeShare.instance.ShareText("Check out this game I have just found! #tellatix " + storePageURL, "Select ...");
    }

    public void ShareLastScore() {
        GameAnalytics.NewDesignEvent("Share Last Score");
        // Reads the score from PlayerPrefs through ScoreManager when the button is pressed;
        // nothing is cached here.
        NativeShare.instance.ShareText("Hey! I scored " + ScoreManager.instance.LastScore + " in #tellatix " + storePageURL, "Select ...");
    }

    public void ShareHighscore() {
        GameAnalytics.NewDesignEvent("Share Highscore");
        NativeShare.instance.ShareText("Hey! I scored " + ScoreManager.instance.Highscore + " in #tellatix " + storePageURL, "Select ...");
    }
}
}
