/*
 * Keeps one grid cell's status, owner and time of last change; assigning CellStatus saves the
 * prior status, stamps the time and clears isColored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeMex{
	public class GridCell 
	{
		public GridPosition position;
		public bool isColored;
		public float timestamp;
		public List<int> statusActions = new List<int>();
		private int cellStatus = 500;
		private int previousCellStatus = 500;
		private int ownerId = -1;

		public int PreviousCellStatus{
			get{
				return previousCellStatus;
			}
		}

		public int CellStatus {
			get {return cellStatus;}
			set {
				timestamp = Time.realtimeSinceStartup;
				isColored = false;
                // Codes 100–199 carry the owner in their last two digits (137 gives owner 37),
                // while 500 and -1 clear it and any other code leaves it unchanged.
                if (value >= 100 && value < 200 ) {
					ownerId = value%100;
				}else if(value == 500 || value == -1 ){
					ownerId = -1;
				}
				
				previousCellStatus = cellStatus;
				cellStatus = value;
			}
		}

		public int OwnerId {
			get { return ownerId; }
			set { ownerId = value; }
		}
			
	}
}
