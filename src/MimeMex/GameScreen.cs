/*
 * When the Game screen becomes current, turns on only the input that Values.ControllerType names:
 * the DPad object, the SwipeManager component or the Dimidiated object. The other two are turned
 * off, so for Swipe both objects go inactive and only the swipe manager runs.
 */
using UnityEngine;

namespace MimeMex
{
	public class GameScreen : MonoBehaviour
	{
		public GameObject dpadController;
		public GameObject dimidiatedController;
		public SwipeManager swipeManager;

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
			if(current == UIScreenType.Game)
			{
				ControllerType cType = Values.instance.ControllerType;

				dpadController.SetActive(cType == ControllerType.DPad);
				swipeManager.enabled = (cType == ControllerType.Swipe);
				dimidiatedController.SetActive(cType == ControllerType.Dimidiated);
			}
		}
	}
}
