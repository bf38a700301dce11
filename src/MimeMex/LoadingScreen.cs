/*
 * Going from the main menu to the Loading screen starts a fallback timer. If the Game screen has
 * not become current within two real seconds, GridManager.ResetGame runs and a lobby message is
 * shown. One second later the base is created again with the saved name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex
{
	public class LoadingScreen : MonoBehaviour
	{
		public Text text;

		private float openTime;
		private bool isStopped;
		void OnEnable()
		{
			UIScreenController.OnScreenChanged += Handle_OnScreenChange;
		}

		void OnDisable()
		{
			UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
		}

		public void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
		{
			if(current == UIScreenType.Loading && previous == UIScreenType.MainMenu)
			{
				Debug.Log("start coroutine");
				text.text = "Locating your base...";
				openTime = Time.realtimeSinceStartup;
				isStopped = false;
				StartCoroutine(WaitAndRegenerateGame());
			}
			else if(current == UIScreenType.Game)
			{
				isStopped = true;
			}
		}

		IEnumerator WaitAndRegenerateGame()
		{
			while((Time.realtimeSinceStartup - openTime) < 2f)
			{
				yield return new WaitForEndOfFrame();
			}
			// isStopped is checked only here, once after the two-second wait, so a switch to Game
			// during the following one-second wait does not cancel the second CreatePlayerBase
			// call.
			if(!isStopped)
			{
				GridManager.instance.ResetGame();
				text.text = "Map is full. Joining new lobby..";
				yield return new WaitForSeconds(1f);
				GridManager.instance.CreatePlayerBase(Values.instance.PlayerName);
			}

		}
	}
}
