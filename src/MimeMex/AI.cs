/*
 * Drives a computer-controlled unit that steps one grid cell at a time between a target away from
 * its base, a random cell of its own base and, when aggressive, a nearby mark of the player.
 * Update does its work only when the sprite reaches its next world position: it updates the state,
 * picks a direction, rewrites the GridManager status codes of the cell left and the cell entered,
 * then moves on. Status codes carry an owner id: 100 plus an id on base cells, 200 plus the unit's
 * id on the cell it leaves and 300 plus it on the cell it enters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class AI : Unit
    {
        /// <summary>
        /// The cell the unit is walking toward. Update replaces it with a base point, a new outward
        /// target or an enemy mark as the state changes.
        /// </summary>
        public GridPosition targetPosition;
        public GridPosition returnPosition;

        /// <summary>
        /// The Range attribute only limits the inspector. Start and every ChooseTargetPosition pass
        /// overwrite this with 10 to 24, and Update uses it as the farthest distance at which an
        /// enemy is chased.
        /// </summary>
        [Range(6, 15)]
        public int targetRange;
        public int areaSize;
        /// <summary>
        /// Compared against Random.Range(0, 100) in Update, so it acts as the percent chance of a
        /// random step.
        /// </summary>
        [Range(0, 10)]
        public int stupidity;

        /// <summary>
        /// Radius in cells of the square rings that CheckAround searches. Start replaces it with 5
        /// to 9.
        /// </summary>
        [Range(5, 10)]
        public int actionRange;
        /// <summary>
        /// Starts at the enum default, Enemy, so the enemy search in Update is skipped until the
        /// unit first reaches its return or target cell.
        /// </summary>
        private TargetType locked;
        /// <summary>
        /// Set once in Start; only aggressive units ever switch to chasing.
        /// </summary>
        private bool isAggressive = false;
        private  enum TargetType
        {
            Enemy, Base, OutOfBase
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so targetRange becomes 10 to 24 and
        /// actionRange 5 to 9. Stupidity 0 rules out random steps in Update. ChooseTargetPosition
        /// reads gridPosition and is called after base.Start.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            unitType = UnitType.AI;
            
            targetRange = Random.Range(10,25);

            stupidity = 0;

            actionRange = Random.Range(5, 10);
            ChooseTargetPosition();

            nameText.characterSize = 0.05f;

            // Draws 0 to 9 and accepts 0 to 4, so half of the AIs are aggressive.
            isAggressive = Random.Range(0, 10) < 5;

        }

        void Update()
        {
            // Exact equality works because MoveTowards lands exactly on the target once the
            // remaining distance fits in one frame's step, so this block runs once per cell.
            if (transform.position == nextTranformPosition)
            {
                GridPosition enemyPos;
                // Attack state ON
                if (locked != TargetType.Enemy && CheckAround(out enemyPos) && isAggressive)
                {
                    // When heading to the base, the distance is measured from the base point; when
                    // out of the base, from the unit's own cell. An enemy farther than targetRange
                    // is ignored, and the state is left unchanged.
                    if (locked == TargetType.Base)
                    {
                        int enemyDist = GridPosition.Distance(returnPosition, enemyPos);
                        if (enemyDist <= targetRange)
                        {
                            targetPosition = enemyPos;
                            locked = TargetType.Enemy;
                        }
                    } else if (locked == TargetType.OutOfBase)
                    {
                        int enemyDist = GridPosition.Distance(gridPosition, enemyPos);
                        if (enemyDist <= targetRange)
                        {
                            targetPosition = enemyPos;
                            locked = TargetType.Enemy;
                        }
                    }
                    
                }

                // On arrival at the return point, if the cell still holds 100+id, a new outward
                // target is chosen. Otherwise another base point is drawn and the unit keeps
                // heading home.
                if (gridPosition.Equals(returnPosition))
                {
                    if (GridManager.instance.GridCells[gridPosition.X][gridPosition.Y].CellStatus == 100 + id)
                    {
                        ChooseTargetPosition();
                        locked = TargetType.OutOfBase;
                    }
                    else
                    {
                        returnPosition = GetRandomPlayerBasePoint();
                        targetPosition = returnPosition;
                        locked = TargetType.Base;
                    }
                }
                else if (gridPosition.Equals(targetPosition))
                {
                    // Reaching the target always sends the unit back to a base point, whether the
                    // target was an outward point or a chased enemy mark.
                    returnPosition = GetRandomPlayerBasePoint();
                    targetPosition = returnPosition;
                    locked = TargetType.Base;
                }

                // With stupidity at 0, random is never below it, so GetNextDirection2 chooses the
                // step.
                int random = Random.Range(0, 100);
                if(random < stupidity)
                {
                    ChooseDirection((UnitDirection)Random.Range(0, 4));
                } else
                {
                    ChooseDirection(GetNextDirection2(targetPosition));
                }

                previousDirection = nextDirection;
                // The cell being left is passed to RemovePreviousStatus with this unit's 300+id
                // code and then marked 200+id. IsNotOwnTrail refuses to step back onto that mark.
                RemovePreviousStatus(gridPosition, 300 + id);

                ChangeUnitStatus(gridPosition, 200 + id);

                ChooseDirection(nextDirection);
                // Moves the world target one cell on; MoveTowards below then walks there over the
                // following frames at PlayerSpeed units per second.
                nextTranformPosition += nextTransformPositionDistance;

                // The next cell is given 300+id before gridPosition advances, so on the next
                // arrival it is treated as the current cell.
                ChangeUnitStatus(nextGridPosition, 300 + id);
                gridPosition = nextGridPosition;
            }
            transform.position = Vector3.MoveTowards(transform.position, nextTranformPosition, Time.deltaTime * Values.instance.PlayerSpeed);
        }

        /// <summary>
        /// Tries up to 20 random picks of a diagonal point 10 cells away on Y and targetRange minus
        /// 10 (0 to 14) on X, in the quadrant chosen by random. Only a cell whose status is exactly
        /// 500 ends the loop early. A pick that passes the bounds check but is not 500 still
        /// overwrites targetPosition. After 20 misses the target is therefore the last in-bounds
        /// pick, or unchanged if no pick was in bounds.
        /// </summary>
        void ChooseTargetPosition()
        {
            // This local hides the areaSize field and is set to 10 again on every pass.
            int areaSize = 5;
            int random;
            int  j = 0;
            do
            {
                targetRange = Random.Range(10, 25);
                random = Random.Range(0, 4);
                areaSize = 10;
                if (random == 0 && gridPosition.X - (targetRange - areaSize) > 1 && gridPosition.Y - areaSize > 0)
                {
                    targetPosition = new GridPosition(gridPosition.X - (targetRange - areaSize), gridPosition.Y - areaSize);
                    if(GridManager.instance.GridCells[targetPosition.X][targetPosition.Y].CellStatus == 500)
                    {
                        break;
                    }
                }
                else if (random == 1 && gridPosition.X + (targetRange - areaSize) < Values.instance.AreaSize - 1 && gridPosition.Y - areaSize > 1)
                {
                    // For example, from (30, 40) with targetRange 17 this case builds (37, 30).
                    targetPosition = new GridPosition(gridPosition.X + (targetRange - areaSize), gridPosition.Y - areaSize);
                    if (GridManager.instance.GridCells[targetPosition.X][targetPosition.Y].CellStatus == 500)
                    {
                        break;
                    }
                }
                else if (random == 2 && gridPosition.X + (targetRange - areaSize) < Values.instance.AreaSize - 1 && gridPosition.Y + areaSize < Values.instance.AreaSize - 1)
                {
                    targetPosition = new GridPosition(gridPosition.X + (targetRange - areaSize), gridPosition.Y + areaSize);
                    if (GridManager.instance.GridCells[targetPosition.X][targetPosition.Y].CellStatus == 500)
                    {
                        break;
                    }
                }
                else if (random == 3 && gridPosition.X - (targetRange - areaSize) > 1 && gridPosition.Y + areaSize < Values.instance.AreaSize - 1)
                {
                    targetPosition = new GridPosition(gridPosition.X - (targetRange - areaSize), gridPosition.Y + areaSize);
                    if (GridManager.instance.GridCells[targetPosition.X][targetPosition.Y].CellStatus == 500)
                    {
                        break;
                    }
                }
                
                j++;
            } while (j < 20);
        }

        /// <summary>
        /// Scores each neighbour by its distance to targetPosition; a cell outside the border or
        /// carrying this unit's mark scores int.MaxValue. The lowest score wins, and ties go to the
        /// lowest index in the order right, up, left, down. When all four are blocked, every entry
        /// equals the minimum int.MaxValue and the result is index 0.
        /// </summary>
        UnitDirection GetNextDirection()
        {
            int[] distances = new int[4];
            GridPosition tempGridPosition;
            // Right
            tempGridPosition = gridPosition + new GridPosition(1, 0);
            distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
            // Up
            tempGridPosition = gridPosition + new GridPosition(0, 1);
            distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
            // Left
            tempGridPosition = gridPosition + new GridPosition(-1, 0);
            distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
            // Down
            tempGridPosition = gridPosition + new GridPosition(0, -1);
            distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;



            System.Collections.Generic.List<int> minValueIndices = new System.Collections.Generic.List<int>();
            int minValuePlace = int.MaxValue;
            int minValueIndex = 0;

            for (int i = 0; i < 4; i++)
            {
                if(distances[i]<minValuePlace)
                {
                    minValuePlace = distances[i];
                }
            }
            for (int i = 0; i < 4; i++)
            {
                if(distances[i] == minValuePlace)
                {
                    minValueIndices.Add(i);
                }
            }
            if(minValueIndices.Count > 0)
            {
                minValueIndex = minValueIndices[0];
            } else
            {
                minValueIndex = 1;
            }

            return (UnitDirection)minValueIndex;
        }

        /// <summary>
        /// Builds a fixed preference order of directions from where the target lies and returns the
        /// first one whose neighbour is inside the border and free of this unit's marks. The
        /// distances serve only as the int.MaxValue blocked marker and are never compared with each
        /// other. If every neighbour is blocked, or the target is the unit's own cell so no branch
        /// matches and the order stays empty, the result is index 0.
        /// </summary>
        UnitDirection GetNextDirection2(GridPosition targetPosition)
        {
            int[] distances = new int[4];
            GridPosition[] pos = new GridPosition[4];
            System.Collections.Generic.List<int> sortedDistances = new System.Collections.Generic.List<int> { };
            int diffX = targetPosition.X - gridPosition.X;
            int diffY = targetPosition.Y - gridPosition.Y;
            GridPosition tempGridPosition;
            int minValOnIndex = 0;

            // Up and left
            if (diffX < 0 && diffY > 0)
            {
                // Going UP
                tempGridPosition = gridPosition + new GridPosition(0, 1);
                distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going LEFT
                tempGridPosition = gridPosition + new GridPosition(-1, 0);
                distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going RIGHT
                tempGridPosition = gridPosition + new GridPosition(1, 0);
                distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going DOWN
                tempGridPosition = gridPosition + new GridPosition(0, -1);
                distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;

                // For a target up and to the left the order is up, left, right, down. If the cell
                // above holds this unit's 200+id mark, left is returned.
                sortedDistances.Add(1);
                sortedDistances.Add(2);
                sortedDistances.Add(0);
                sortedDistances.Add(3);


            }
            // Up and right
            else if (diffX >= 0 && diffY > 0)
            {
                // Going UP
                tempGridPosition = gridPosition + new GridPosition(0, 1);
                distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going RIGHT
                tempGridPosition = gridPosition + new GridPosition(1, 0);
                distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going LEFT
                tempGridPosition = gridPosition + new GridPosition(-1, 0);
                distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going DOWN
                tempGridPosition = gridPosition + new GridPosition(0, -1);
                distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;

                // A target straight above (diffX 0) also lands here, so up is tried first, then
                // right.
                sortedDistances.Add(1);
                sortedDistances.Add(0);
                sortedDistances.Add(2);
                sortedDistances.Add(3);

            }
            // Down and right
            else if (diffX >= 0 && diffY < 0)
            {
                // Going DOWN
                tempGridPosition = gridPosition + new GridPosition(0, -1);
                distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going RIGHT
                tempGridPosition = gridPosition + new GridPosition(1, 0);
                distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going LEFT
                tempGridPosition = gridPosition + new GridPosition(-1, 0);
                distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going UP
                tempGridPosition = gridPosition + new GridPosition(0, 1);
                distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;

                // A target straight below (diffX 0) lands here too, trying down and then right.
                sortedDistances.Add(3);
                sortedDistances.Add(0);
                sortedDistances.Add(2);
                sortedDistances.Add(1);

            }
            // Down and left
            else if (diffX < 0 && diffY < 0)
            {
                // Going DOWN
                tempGridPosition = gridPosition + new GridPosition(0, -1);
                distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going LEFT
                tempGridPosition = gridPosition + new GridPosition(-1, 0);
                distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going RIGHT
                tempGridPosition = gridPosition + new GridPosition(1, 0);
                distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going UP
                tempGridPosition = gridPosition + new GridPosition(0, 1);
                distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;

                sortedDistances.Add(3);
                sortedDistances.Add(2);
                sortedDistances.Add(0);
                sortedDistances.Add(1);


            }
            // Left
            else if (diffX < 0 && diffY == 0)
            {
                // Going LEFT
                tempGridPosition = gridPosition + new GridPosition(-1, 0);
                distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going UP
                tempGridPosition = gridPosition + new GridPosition(0, 1);
                distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going DOWN
                tempGridPosition = gridPosition + new GridPosition(0, -1);
                distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going RIGHT
                tempGridPosition = gridPosition + new GridPosition(1, 0);
                distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;

                sortedDistances.Add(2);
                sortedDistances.Add(1);
                sortedDistances.Add(3);
                sortedDistances.Add(0);

            }
            // Right
            else if (diffX > 0 && diffY == 0)
            {
                // Going RIGHT
                tempGridPosition = gridPosition + new GridPosition(1, 0);
                distances[0] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going UP
                tempGridPosition = gridPosition + new GridPosition(0, 1);
                distances[1] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going DOWN
                tempGridPosition = gridPosition + new GridPosition(0, -1);
                distances[3] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;
                // Going LEFT
                tempGridPosition = gridPosition + new GridPosition(-1, 0);
                distances[2] = IsCellInsideBorder(tempGridPosition) && IsNotOwnTrail(tempGridPosition) ? GridPosition.Distance(tempGridPosition, targetPosition) : int.MaxValue;

                sortedDistances.Add(0);
                sortedDistances.Add(1);
                sortedDistances.Add(3);
                sortedDistances.Add(2);

            }

            // minValuePlace never changes, so the loop stops at the first preferred direction
            // whose distance is below int.MaxValue.
            int minValuePlace = int.MaxValue;
            for (int i = 0; i < sortedDistances.Count; i++)
            {
                if (distances[sortedDistances[i]] < minValuePlace)
                {
                    minValOnIndex = sortedDistances[i];
                    break;
                }
            }

            return (UnitDirection)minValOnIndex;
        }

        bool IsCellInsideBorder(GridPosition pos)
        {
            return IsCellInsideBorder(pos.X, pos.Y);
        }

        /// <summary>
        /// Excludes the outermost ring of cells: with AreaSize 100, only 1 to 98 on each axis count
        /// as inside.
        /// </summary>
        bool IsCellInsideBorder(int x, int y)
        {
            return x >= 1 && y >= 1 && x < Values.instance.AreaSize - 1 && y < Values.instance.AreaSize - 1 ? true : false;
        }

        /// <summary>
        /// Any status equal to id modulo 200 counts as the unit's own. For id 3, both 203 and 403
        /// count, but 303 (103 after the modulo) does not. It indexes GridCells directly, and the
        /// &amp;&amp; in the direction code skips this call for cells that fail IsCellInsideBorder.
        /// </summary>
        bool IsNotOwnTrail(GridPosition pos)
        {
            if (GridManager.instance.GridCells[pos.X][pos.Y].CellStatus % 200 == id)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Scans the whole grid on every call and returns a random cell whose status lies in 100 to
        /// 199 and equals id after dropping the hundreds, which is 100+id for ids below 100.
        /// </summary>
        public GridPosition GetRandomPlayerBasePoint()
        {
            GridCell[][] gridCells = GridManager.instance.GridCells;
            System.Collections.Generic.List<GridPosition> list = new System.Collections.Generic.List<GridPosition>();
            int areaSize = Values.instance.AreaSize;
            for (int i = 0; i < areaSize; i++)
            {
                for (int j = 0; j < areaSize; j++)
                {
                    if (gridCells[i][j].CellStatus >= 100 && gridCells[i][j].CellStatus < 200 && gridCells[i][j].CellStatus % 100 == id)
                    {
                        list.Add(gridCells[i][j].position);
                    }
                }
            }
            if (list.Count > 0)
            {
                int random = Random.Range(0, list.Count);
                return list[random];
            }
            // With no such cell left, the id is put at the front of GridManager's DeathList and
            // (0, 0) is returned, a cell that IsCellInsideBorder treats as outside.
            GridManager.instance.DeathList.Insert(0, id);
            return new GridPosition(0, 0);
        }

        /// <summary>
        /// Walks square rings from radius 1 up to actionRange, nearest first, and returns the first
        /// player mark found, so a closer mark wins over a farther one. Each ring starts at its
        /// bottom-left corner and goes up 2i+1 cells, right 2i, down 2i and left 2i-1, stopping one
        /// short of the start. That is 8i cells, e.g. 3+2+2+1 = 8 for radius 1.
        /// </summary>
        bool CheckAround(out GridPosition pos)
        {
            GridCell[][] gridCells = GridManager.instance.GridCells;
            int step = actionRange;

            for (int i = 1; i <= step; i++)
            {
                GridPosition movingPos;
                movingPos = gridPosition - new GridPosition(i, i);

                // Up
                for (int j = 0; j < 2 * i + 1; j++)
                {
                    // The first cell is the ring's corner itself; each later one is one cell on.
                    movingPos = movingPos + new GridPosition(0, j == 0 ? 0 : 1);
                    if (CheckEnemy(gridCells, movingPos, out pos))
                    {
                        return true;
                    }
                }

                // Right
                for (int j = 0; j < 2*i; j++)
                {
                    movingPos = movingPos + new GridPosition(1, 0);
                    if (CheckEnemy(gridCells, movingPos, out pos))
                    {
                        return true;
                    }
                }

                // Down
                for (int j = 0; j < 2 * i; j++)
                {
                    movingPos = movingPos + new GridPosition(0, -1);
                    if (CheckEnemy(gridCells, movingPos, out pos))
                    {
                        return true;
                    }
                }

                // Left
                for (int j = 0; j < 2 * i - 1; j++)
                {
                    movingPos = movingPos + new GridPosition(-1, 0);
                    if (CheckEnemy(gridCells, movingPos, out pos))
                    {
                        return true;
                    }
                }
            }
            // An out parameter must be assigned on every path; (-1, -1) marks that no enemy was
            // found.
            pos = new GridPosition(-1, -1);

            return false;
        }

        /// <summary>
        /// A cell matches only if it is inside the border and its status lies in 200 to 299, where
        /// modulo 200 leaves the owner id; that owner must be the player and not this unit. For
        /// playerId 1 and id 3, only status 201 matches, so other AIs' marks are ignored.
        /// </summary>
        bool CheckEnemy(GridCell[][] gridCells, GridPosition movingPos, out GridPosition pos)
        {
            if (IsCellInsideBorder(movingPos.X, movingPos.Y))
            {
                GridCell tempCell = gridCells[movingPos.X][movingPos.Y];
                if (tempCell.CellStatus >= 200 && tempCell.CellStatus < 300 && tempCell.CellStatus % 200 != id  && tempCell.CellStatus % 200 == Values.instance.playerId)
                {
                    pos = movingPos;
                    return true;
                }
            }
            pos = new GridPosition(-1,-1);
            return false;
        }
    }
}
