using UnityEngine;

namespace MimeMex
{
	public class SwipeManager : MonoBehaviour
	{
		public delegate void SwipeDetectedEvent(Swipe swipe);
		public static event SwipeDetectedEvent OnSwipeDetected;

		public float minSwipeLength = 50f;

		private Vector2 startPosition;

		/// <summary>
		/// Reads the pointer only while enabled; GameScreen enables it for the Swipe controller.
		/// </summary>
		void Update()
		{
			if(Input.GetMouseButtonDown(0))
			{
				startPosition = Input.mousePosition;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				Vector2 drag = (Vector2)Input.mousePosition - startPosition;

				// A drag shorter than minSwipeLength is a tap; a longer one goes along its longer
				// axis.
				if(OnSwipeDetected == null || drag.magnitude < minSwipeLength)
					return;

				if(Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
					OnSwipeDetected(drag.x > 0 ? Swipe.Right : Swipe.Left);
				else
					OnSwipeDetected(drag.y > 0 ? Swipe.Up : Swipe.Down);
			}
		}
	}
}
