/*
 * A UIScreen plays Show when the announced screen type equals its own and Hide otherwise.
 * isSelected makes Hide play only on a screen that is currently shown. AnimatorInfo uses the same
 * guard for both of its animations.
 */
using UnityEngine;

namespace MimeMex
{
	[System.Serializable]
	public class AnimatorInfo
	{
		public Animator anim;
		public bool isShowed;

		public void Show()
		{
			if(!isShowed)
			{
				isShowed = true;
				anim.Play("Show");
			}
		}
		public void Hide()
		{
			if(isShowed)
			{
				anim.Play("Hide");
				isShowed = false;
			}
		}
	}
	public class UIScreen : MonoBehaviour
	{
		public UIScreenType type;
		public Animator screenAnim;

		public bool isSelected;
		public float animSpeed;
		protected virtual void OnEnable(){
			screenAnim.SetFloat("Speed", animSpeed);
			UIScreenController.OnScreenChanged += Handle_OnScreenChange;
		}

		protected virtual void OnDisable(){
			UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
		}

		public virtual void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
		{
			if(current != type)
			{
				Hide();
			}
			else
			{
				Render();
			}
		}

		/// <summary>
		/// Render has no guard, so announcing the same type again replays Show.
		/// </summary>
		public virtual void Render()
		{
			isSelected = true;
			screenAnim.Play("Show");
		}

		

		public virtual void Hide()
		{
			if(isSelected)
			{
				screenAnim.Play("Hide");
				isSelected = false;
			}
		}
	}
}
