/*
 * Integer grid coordinate that Unity can serialize, with component-wise addition and subtraction,
 * equality on both components, and Manhattan distance.
 */
using System;
using UnityEngine;

namespace MimeMex{
	[System.Serializable]
	public struct GridPosition  
	{
		[SerializeField] int x;
		[SerializeField] int y;

		public GridPosition(int x, int y) {
			this.x = x;
			this.y = y;
		} 
		
		public int X
		{
			get{
				return x;
			}
			set{
				x = value;
			}
		}
		
		public int Y
		{
			get{
				return y;
			}
			set{
				y = value;
			}
		}
		
		public static GridPosition MaxValue{
			get{
				return new GridPosition(1000, 1000);
			}
		}
		
		public static int Distance(GridPosition pos1, GridPosition pos2){
			// Sums the absolute axis differences, so (1,2) to (4,0) is 3 + 2 = 5.
			return (Math.Abs(pos1.X - pos2.X) + Math.Abs(pos1.Y - pos2.Y));
		}
		
		public override string ToString()
		{
			return "x : " + x + "  -  y : " + y;
		}
		
		public override bool Equals(object obj)
		{
			// The cast requires obj to be a boxed GridPosition.
			GridPosition gObj = (GridPosition)obj;
			return (this.X == gObj.X) && (this.Y == gObj.Y);
		}

		public static GridPosition operator +(GridPosition c1, GridPosition c2)
		{
			return new GridPosition(c1.x + c2.x, c1.y + c2.y);
		}
		
		public static GridPosition operator -(GridPosition c1, GridPosition c2)
		{
			return new GridPosition(c1.x - c2.x, c1.y - c2.y);
		}
	}
}
