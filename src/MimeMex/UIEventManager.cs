/*
 * Forwards direction button presses from 0 to 5 to any subscribers, dropping other values; Reload
 * loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MimeMex
{
	public class UIEventManager : MonoBehaviour
	{
		public delegate void DirectionButtonClickEvent(int direction);
		public static event DirectionButtonClickEvent OnDirectionButtonClick;

		public void ClickDirectionButton(int direction)
		{
			if(OnDirectionButtonClick != null && direction >= 0 && direction <= 5)
				OnDirectionButtonClick(direction);
		}

		public void Reload()
		{
			SceneManager.LoadScene(0);
		}
	}
}
