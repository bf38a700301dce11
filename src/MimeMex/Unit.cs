/*
 * Base for units that move cell by cell on the grid. Initialize sets id, name, start cell and
 * first step, and must run before Start, which places the sprite on that cell. Player's Update
 * then calls ChooseDirection and moves toward nextTranformPosition. Cell status changes go out
 * through static events shared by all units.
 */
using UnityEngine;

namespace MimeMex
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class Unit : MonoBehaviour
	{
		public delegate void UnitStatusChangeEvent(GridPosition gridPosition, int status);
		public static event UnitStatusChangeEvent OnStatusChanged;
		public static event UnitStatusChangeEvent OnPreviousStatusRemoved;

		/// <summary>
		/// One grid step in world units is one unit divided by this value; Initialize forces 5,
		/// giving steps of 0.2.
		/// </summary>
		public int divider;
		protected Vector3 nextTranformPosition;
		protected Vector3 nextTransformPositionDistance;

		protected GridPosition gridPosition;
		protected GridPosition nextGridPosition;
		protected UnitDirection nextDirection;
		protected UnitDirection previousDirection;
		protected int id;

		protected TextMesh nameText;
		protected string unitName;

		protected UnitType unitType;

		public void ChangeUnitStatus(GridPosition gridPosition, int status)
		{
			if(OnStatusChanged != null)
				OnStatusChanged(gridPosition, status);
		}

		public void RemovePreviousStatus(GridPosition gridPosition, int status)
		{
			if(OnPreviousStatusRemoved != null)
				OnPreviousStatusRemoved(gridPosition, status);
		}

		public string UnitName
		{
			get{return unitName;}
		}
		public UnitType UnitType
		{
			get{return unitType;}
		}

		public void Initialize(int id,string name, GridPosition startPosition, UnitDirection startDirection)
		{
			this.gridPosition = startPosition;
			this.id = id;
			this.unitName = name;

			// Set before StartPosition, which divides the first step by it.
			divider = 5;

			StartPosition(startDirection);

			nameText = transform.GetChild(0).GetComponent<TextMesh>();
			nameText.text = unitName;

			// id indexes Values.colors, so it must be below that array's length.
			GetComponent<SpriteRenderer>().color = Values.instance.colors[id];

			

		}

		protected virtual void Start()
		{
			transform.position = GridMeshManager.instance.GetGridPosition(gridPosition.X, gridPosition.Y);
			// Matching the current position makes a unit that steps on arrival, as Player does,
			// begin its first move on the next frame.
			nextTranformPosition = transform.position;
		}

		protected void ChooseDirection(int directionVal)
		{
			UnitDirection direction = (UnitDirection)directionVal;
			NextPosition(direction);
		}

		protected void ChooseDirection(UnitDirection direction)
		{
			NextPosition(direction);
		}

		/// <summary>
		/// A request opposite to previousDirection, the step under way, is ignored so a unit cannot
		/// turn back onto itself. Otherwise the pending values are replaced. The first grid
		/// component grows upward and the second grows to the right; for example, Up from (4,7)
		/// targets (5,7).
		/// </summary>
		protected void NextPosition(UnitDirection direction)
		{
			if(direction == UnitDirection.Left && previousDirection != UnitDirection.Right)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.left/divider;
				nextGridPosition = gridPosition + new GridPosition(0,-1);
			}
			else if(direction == UnitDirection.Right && previousDirection != UnitDirection.Left)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.right/divider;
				nextGridPosition = gridPosition + new GridPosition(0,1);
			}
			else if(direction == UnitDirection.Up && previousDirection != UnitDirection.Down)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.up/divider;
				nextGridPosition = gridPosition + new GridPosition(1,0);
			}
			else if(direction == UnitDirection.Down && previousDirection != UnitDirection.Up)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.down/divider;
				nextGridPosition = gridPosition + new GridPosition(-1,0);
			}	
		}

		protected void StartPosition(UnitDirection direction)
		{
			// Unlike NextPosition this accepts all four directions, and storing it as
			// previousDirection makes the first turn reject the reverse of the start direction.
			previousDirection = direction;
			if(direction == UnitDirection.Left)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.left/divider;
				nextGridPosition = gridPosition + new GridPosition(0,-1);
			}
			else if(direction == UnitDirection.Right)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.right/divider;
				nextGridPosition = gridPosition + new GridPosition(0,1);
			}
			else if(direction == UnitDirection.Up)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.up/divider;
				nextGridPosition = gridPosition + new GridPosition(1,0);
			}
			else if(direction == UnitDirection.Down)
			{
				nextDirection = direction;
				nextTransformPositionDistance = Vector3.down/divider;
				nextGridPosition = gridPosition + new GridPosition(-1,0);
			}	
		}
	}
}
