/*
 * Snaps the shop's horizontal item list. On a scroll event at or below minVal speed, inertia stops
 * and the child nearest this object is found. The scroll position is then tweened over time
 * seconds. isCentering stays true until the tween completes, so the tween's own value changes do
 * not start another snap. Showing the shop resets the list to its start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace MimeMex
{
	public class ShopScreen : MonoBehaviour 
	{
		public ScrollRect itemListScroll;

		public int minVal;

		private bool isCentering;

		public float time;

		protected virtual void OnEnable(){
			UIScreenController.OnScreenChanged += Handle_OnScreenChange;
		}

		protected virtual void OnDisable(){
			UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
		}

		public virtual void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
		{
			if(current == UIScreenType.Shop)
			{
				itemListScroll.horizontalNormalizedPosition = 0;
			}
		}

		void Start () 
		{
			itemListScroll.onValueChanged.AddListener(Scroll_OnValueChanged);
		}

		private void Scroll_OnValueChanged(Vector2 position)
		{
			Vector2 velocity = itemListScroll.velocity;
			if(Mathf.Abs(velocity.x) <= minVal && !isCentering)//if slowly
			{
				itemListScroll.velocity = new Vector2(0,0);
				int minDistIndex = 0;
				float minDist = float.MaxValue;

				// The search stops at the first child farther away than the one before it, which
				// relies on children being ordered along the scroll.
				foreach(Transform child in itemListScroll.content)
				{
					float childDist = Vector3.Distance(transform.position, child.transform.position); 
					if(minDist > childDist)
					{
						minDist = childDist;
						minDistIndex = child.GetSiblingIndex();
					}
					else
					{
						break;
					}
				}

				MoveItemCenter(minDistIndex-1);
			}
		}

		private void MoveItemCenter(int index)
		{
			float range = 0;
			// Index -1, as when the nearest child is the first, leaves range at 0 and scrolls to
			// the start.
			if(index > -1 && index < itemListScroll.content.childCount-1)
			{
				range = ((itemListScroll.content.GetChild(index).localPosition.x + itemListScroll.content.GetComponent<GridLayoutGroup>().padding.left/1.25f)/itemListScroll.content.sizeDelta.x);
			}
			else if(index == itemListScroll.content.childCount-1)
			{
				range = 1;
			}

			isCentering = true;
			DOTween.To(()=> itemListScroll.horizontalNormalizedPosition, x=> itemListScroll.horizontalNormalizedPosition = x, range, time)
				.OnComplete(()=> isCentering = false);
				
		}
	}

}
