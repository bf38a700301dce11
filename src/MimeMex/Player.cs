/*
 * Moves the player's unit from keys, direction buttons and swipes, all routed into
 * ChooseDirection, which only records a pending turn. The turn takes effect in Update when the
 * sprite reaches its target point: grid marks change, the next cell and world step come from the
 * pending direction, and the sprite moves on at Values.PlayerSpeed.
 */
using UnityEngine;

namespace MimeMex
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class Player : Unit
	{
		public KeyCode up = KeyCode.W;
		public KeyCode down = KeyCode.S;
		public KeyCode left = KeyCode.A;
		public KeyCode right = KeyCode.D;

		void OnEnable()
		{
			UIEventManager.OnDirectionButtonClick += DirectionHandler;

			// Swipes arrive only while GameScreen enables SwipeManager for the Swipe controller,
			// so a settings change during a game needs no new subscription.
			SwipeManager.OnSwipeDetected += SwipeManager_OnSwipeDetected;
		}

		void OnDisable()
		{
			UIEventManager.OnDirectionButtonClick -= DirectionHandler;

			SwipeManager.OnSwipeDetected -= SwipeManager_OnSwipeDetected;
		}


		private void DirectionHandler(int direction)
		{
			if(direction >= 0 && direction <= 3)
			{
				ChooseDirection(direction);
			}
			else if(direction == 4)//diagonal
			{
				// ChooseDirection leaves previousDirection unchanged, so a later accepted call
				// overrides an earlier one. Example: after moving Up or Down the diagonal turns
				// Right. After moving Right it turns Up. After moving Left it also turns Up,
				// because Right would be a reversal and is refused.
				if(previousDirection != UnitDirection.Up)
					ChooseDirection(UnitDirection.Up);

				if(previousDirection != UnitDirection.Right)
					ChooseDirection(UnitDirection.Right);
			}
			else if(direction == 5)//reverse diagonal
			{
				if(previousDirection != UnitDirection.Down)
					ChooseDirection(UnitDirection.Down);
				
				if(previousDirection != UnitDirection.Left)
					ChooseDirection(UnitDirection.Left);
			}
		}


		private void SwipeManager_OnSwipeDetected(Swipe swipeDirection)
		{
			switch(swipeDirection)
			{
				case Swipe.Up:
					ChooseDirection(UnitDirection.Up);
					break;
				case Swipe.Right:
					ChooseDirection(UnitDirection.Right);
					break;
				case Swipe.Down:
					ChooseDirection(UnitDirection.Down);
					break;
				case Swipe.Left:
					ChooseDirection(UnitDirection.Left);
					break;
			}
		}

		protected override void Start ()
		{
			base.Start();

			unitType = UnitType.Player;

			Camera.main.GetComponent<FollowingCamera>().target = transform;
		
			nameText.characterSize = 0.06f;


		}

		void Update ()
		{
			// Keys are tested in the order left, right, up, down, so when several are held only
			// the first one counts.
			if(Input.GetKey(left))
				ChooseDirection(UnitDirection.Left);

			else if(Input.GetKey(right))
				ChooseDirection(UnitDirection.Right);

			else if(Input.GetKey(up))
				ChooseDirection(UnitDirection.Up);

			else if(Input.GetKey(down))
				ChooseDirection(UnitDirection.Down);

			

			// MoveTowards lands exactly on its target rather than overshooting, so this equality
			// holds once per cell. Example for id 3: the reached cell loses its 303 mark and gets
			// 203, and the next cell is marked 303.
			if(transform.position == nextTranformPosition)
			{
				previousDirection = nextDirection;

				//remove previous player status from grid
				RemovePreviousStatus(gridPosition, 300 + id);
				ChangeUnitStatus(gridPosition, 200 + id);	
				ChooseDirection(nextDirection);


				nextTranformPosition += nextTransformPositionDistance;

				ChangeUnitStatus(nextGridPosition, 300 + id);	
				gridPosition = nextGridPosition;

				
			}

			transform.position = Vector3.MoveTowards(transform.position, nextTranformPosition, Time.deltaTime*Values.instance.PlayerSpeed);
		}
		
	}
}
