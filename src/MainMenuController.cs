/*
 * Keeps the main-menu score labels current and times each game. The timer runs from entering the
 * Game screen until returning to the menu. That length is sent as an analytics design event and
 * logged, and a game longer than 15 seconds shows an interstitial ad. Start fills the name field
 * from the saved name and pulses the play button. The button click saves the typed name and then
 * builds the player's base with it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MimeMex;
using GameAnalyticsSDK;

public class MainMenuController : MonoBehaviour 
{
	public string highscoreDefaultText;
	public string lastScoreDefaultText;

	public Text highscoreText;
	public Text lastScoreText;
	public InputField nameInput;
	public Button playButton;

	private float gameLenght, gameStart;

	protected virtual void OnEnable(){
		UIScreenController.OnScreenChanged += Handle_OnScreenChange;
	}

	protected virtual void OnDisable(){
		UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
	}

	public virtual void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
	{
		if(current == UIScreenType.MainMenu)
		{
			highscoreText.text = highscoreDefaultText + " " + ScoreManager.instance.Highscore + "!";
			lastScoreText.text = lastScoreDefaultText + " " + ScoreManager.instance.LastScore + "!";

			
		}
		else if(current == UIScreenType.Game)
		{
			// Real time since startup ignores Time.timeScale, so time spent paused or in slow
			// motion still counts toward the length.
			gameStart = Time.realtimeSinceStartup;
		}

		if(previous == UIScreenType.Game && current == UIScreenType.MainMenu)
		{
			float gameLength = Time.realtimeSinceStartup - gameStart;

			GameAnalytics.NewDesignEvent ("Game Lenght", gameLength);

			GamePhoDebug.Log ("gameLenght : " + gameLength);

			// Example: entering Game at 100.0 s and returning at 130.5 s gives 30.5 and shows an
			// ad; a length of exactly 15 shows none.
			if(gameLength > 15f)
			{
				AdManager.instance.ShowInterstitialAd();
			}
		}

	}

	void Start () 
	{
		nameInput.text = Values.instance.PlayerName;
		playButton.transform.DOScale (1.1f,0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);

		playButton.onClick.AddListener(() => {
			Values.instance.PlayerName = nameInput.text;
			GridManager.instance.CreatePlayerBase(nameInput.text);
		});
	}

	

}
