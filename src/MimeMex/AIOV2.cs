/*
 * Drives a computer-controlled unit across the grid one cell per step by scanning the cells around
 * it, picking a target cell and moving toward it. When the unit finishes a step, Update runs
 * ObserveSight, which passes each in-range cell through WhoseCellIsThis and AddPlayerList to fill
 * the nearest-cell fields and per-owner PlayerInfo records. ChooseAITargetPosition then picks a
 * target from those fields according to curAIBehaviour, GetNextDirection turns it into one move,
 * Move writes the head and trail marks, and ResetValues clears the scan state. Cell statuses
 * encode ownership: 500 and -1 are unowned; otherwise the last two digits give the owner and the
 * hundreds give base, trail or head.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeMex
{
    /// <summary>
    /// RequireComponent makes Unity add a SpriteRenderer to the GameObject when this component is
    /// added to one that has none.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class AIOV2 : Unit
    {
        #region Enums
        /// <summary>
        /// Classifies one grid cell from this unit's point of view. An owner id equal to this
        /// unit's id gives the My values, any other non-zero owner gives the Enemy values, and
        /// owner 0 gives Empty. None remains when an owned status falls outside the 100 to 399
        /// range.
        /// </summary>
        private enum CellType
        {
            None, Empty, EnemyHead, MyHead, EnemyTrail, MyTrail, EnemyBase, MyBase
        }

        /// <summary>
        /// Target-selection strategies read by ChooseAITargetPosition. None matches no branch
        /// there, so a unit left on None falls through to the final (0, 0) target.
        /// </summary>
        public enum AIBehaviour
        {
            None, Safe, RiskyExpander, MiniExpander, EnemyStealer, BloodThirst
        }
        #endregion

        #region Class public variables
        /// <summary>
        /// Threshold used by AddPlayerList. An empty cell becomes fartherEmptyCell only when the
        /// nearest empty cell recorded before it in the same scan is at most this far away, as
        /// measured by GridPosition.Distance.
        /// </summary>
        public int fartherEmptyCellDistance = 5;

        /// <summary>
        /// The active strategy. The A, S, D, F and G keys in ChooseAIBehaviour overwrite it at run
        /// time.
        /// </summary>
        public AIBehaviour curAIBehaviour = AIBehaviour.MiniExpander;
        #endregion

        #region Class private variables
        /// <summary>
        /// Size of the rectangle handed to ObserveSight as sightX and sightY. It is 40 cells along
        /// grid X and 22 along grid Y, centred on the unit. Half of viewHorizontal is also the mid
        /// value in RefineRiskMeter.
        /// </summary>
        private int viewHorizontal = 40;
        private int viewVertical = 22;

        /// <summary>
        /// Nearest own base cell from the latest scan that saw one. ResetValues does not clear it,
        /// so a scan that sees no own base keeps the older value.
        /// </summary>
        private GridPosition closestBasePos;
        /// <summary>
        /// Per-scan counts of enemy heads, enemy trail cells, enemy base cells and empty cells.
        /// AddPlayerList accumulates them and ResetValues zeroes them. They are floats so the ratio
        /// divisions in ObserveSight are not integer divisions.
        /// </summary>
        private float totalEnemyHead = 0f;
        private float totalEnemyTail = 0f;
        private float totalEnemyBase = 0f;
        private float totalEmptyCell = 0f;
        /// <summary>
        /// Percentages of the counted cells that are enemy base (ratio_100), enemy trail
        /// (ratio_200) and empty (ratio_500); each suffix matches the status hundreds being
        /// counted. Example: 440 empty cells out of 880 gives ratio_500 = 50.
        /// </summary>
        private float ratio_100 = 0f;
        private float ratio_200 = 0f;
        private float ratio_500 = 0f;

        /// <summary>
        /// Owner ids seen in the current scan, in first-seen order. playerArray is indexed by the
        /// same ids, with 0 for unowned cells, which is why it has MaxPlayerSize + 1 entries; an
        /// entry is null for an owner not seen.
        /// </summary>
        private List<int> playerList = new List<int>();
        private PlayerInfo[] playerArray;
        /// <summary>
        /// Positions found in the current scan. GridPosition.MaxValue means none was found, and
        /// ChooseAITargetPosition tests for that sentinel before returning any of them.
        /// </summary>
        private GridPosition closestEmptyCell;
        private GridPosition fartherEmptyCell;
        private GridPosition closestEnemyTail;
        private GridPosition closestEnemyBase;

        /// <summary>
        /// Set only by RefineRiskMeter, to a random value in a range scaled from half of
        /// viewHorizontal.
        /// </summary>
        private int RiskMeter = 0;

        /// <summary>
        /// Target chosen on the previous step. ChooseAITargetPosition compares it with gridPosition
        /// to tell whether the target has been reached. It starts at (0, 0).
        /// </summary>
        private GridPosition prevTarget = new GridPosition(0, 0);
        /// <summary>
        /// Behaviour that was active before the latest key press. It defaults to None, so it
        /// differs from curAIBehaviour until a key press reselects the behaviour that is already
        /// active.
        /// </summary>
        private AIBehaviour prevAIBehaviour;
        #endregion

        #region MonoBehaviour functions
        protected override void Start()
        {
            base.Start();
            unitType = UnitType.AI;
            nameText.characterSize = 0.07f;

            // ResetValues must run before the first Update because it allocates playerArray, which
            // ObserveSight indexes on the first step.
            ResetValues();
        }

        /// <summary>
        /// Every frame this checks the behaviour keys. Once the unit has arrived at
        /// nextTranformPosition, it also plans and starts the next one-cell step; between arrivals
        /// it only slides the transform.
        /// </summary>
        private void Update()
        {
            ChooseAIBehaviour();

            // Vector3.MoveTowards below lands exactly on its target, so this test becomes true
            // once per finished step and the planning block runs once per cell.
            if (transform.position == nextTranformPosition)
            {
                // The order matters. The scan fills the fields ChooseAITargetPosition reads, and
                // GetNextDirection sets nextDirection and nextGridPosition before Move consumes
                // them. ResetValues runs last so the next scan starts from zero counts and
                // MaxValue sentinels.
                ObserveSight(viewHorizontal, viewVertical);

                GridPosition targetPos = ChooseAITargetPosition();
                GetNextDirection(targetPos);

                // Stored before moving so the next call can tell whether the unit has reached this
                // target.
                prevTarget = targetPos;

                Move();

                ResetValues();
            }

            // Moves the transform at most Time.deltaTime * PlayerSpeed world units per frame
            // toward the end of the current step.
            transform.position =
                Vector3.MoveTowards(transform.position, nextTranformPosition, Time.deltaTime * Values.instance.PlayerSpeed);
        }
        #endregion

        #region Class functions
        /// <summary>
        /// Picks RiskMeter from the empty share (ratio_500) and enemy-base share (ratio_100) of the
        /// last scan, with mid = 20 by default. If ratio_500 is above 80, the range is 16 to 20. If
        /// ratio_500 is above 50, ratio_100 above 30 gives 4 to 10, above 10 gives 10 to 14, and 0
        /// to 10 gives 14 to 20. The float result is truncated, so 13.9 becomes 13. When ratio_500
        /// is 50 or below, RiskMeter keeps its old value.
        /// </summary>
        private void RefineRiskMeter()
        {
            int mid = viewHorizontal / 2;

            if (ratio_500 > 80)
            {
                RiskMeter = (int)UnityEngine.Random.Range(mid * .8f, mid);
            }
            else if (ratio_500 > 50)
            {
                if (ratio_100 > 30)
                {
                    RiskMeter = (int)UnityEngine.Random.Range(mid * 0.2f, mid * 0.5f);
                }
                else if (ratio_100 > 10)
                {
                    RiskMeter = (int)UnityEngine.Random.Range(mid * 0.5f, mid * 0.7f);
                }
                else if (ratio_100 >= 0)
                {
                    RiskMeter = (int)UnityEngine.Random.Range(mid * 0.7f, mid);
                }
            }
        }

        /// <summary>
        /// Maps key releases to behaviours: A is BloodThirst, S EnemyStealer, D MiniExpander, F
        /// RiskyExpander and G Safe. Each press first saves the current behaviour into
        /// prevAIBehaviour, which ChooseAITargetPosition uses to decide whether to recompute the
        /// target. When several keys are released in one frame they apply in this order, so the
        /// last one wins.
        /// </summary>
        private void ChooseAIBehaviour()
        {
            if (Input.GetKeyUp(KeyCode.A))
            {
                prevAIBehaviour = curAIBehaviour;
                curAIBehaviour = AIBehaviour.BloodThirst;
            }

            if (Input.GetKeyUp(KeyCode.S))
            {
                prevAIBehaviour = curAIBehaviour;
                curAIBehaviour = AIBehaviour.EnemyStealer;
            }

            if (Input.GetKeyUp(KeyCode.D))
            {
                prevAIBehaviour = curAIBehaviour;
                curAIBehaviour = AIBehaviour.MiniExpander;
            }

            if (Input.GetKeyUp(KeyCode.F))
            {
                prevAIBehaviour = curAIBehaviour;
                curAIBehaviour = AIBehaviour.RiskyExpander;
            }

            if (Input.GetKeyUp(KeyCode.G))
            {
                prevAIBehaviour = curAIBehaviour;
                curAIBehaviour = AIBehaviour.Safe;
            }
        }

        /// <summary>
        /// Returns the cell to head for. While the unit is away from prevTarget, the target is
        /// recomputed from this step's scan, unless prevAIBehaviour equals curAIBehaviour, in which
        /// case prevTarget is kept. Once the unit stands on prevTarget, the kind of cell it stood
        /// on picks the priority list. Each list returns its first candidate that is not
        /// GridPosition.MaxValue, and ends with the fixed position (100, 100) when none qualifies.
        /// </summary>
        private GridPosition ChooseAITargetPosition()
        {
            if (!prevTarget.Equals(gridPosition))
            {

                // The two differ after a key press that changed the behaviour, or before any press
                // because prevAIBehaviour starts as None. They are equal after a press that
                // reselected the active behaviour, and then the old target is followed until it is
                // reached.
                if (!prevAIBehaviour.Equals(curAIBehaviour))
                {
                    // Priority order: nearest enemy trail, then nearest own base, then nearest
                    // empty cell.
                    if (curAIBehaviour == AIBehaviour.BloodThirst) // i want to kill someone
                    {
                        if (!closestEnemyTail.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyTail;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.EnemyStealer) // i want land
                    {
                        // Priority order: nearest enemy base cell, then own base, then nearest
                        // empty cell.
                        if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.MiniExpander) // I want to expand my land as small as possible at the gamestart
                    {
                        // Priority order: nearest empty cell, then own base. Enemy cells are not
                        // considered in this case.
                        if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.RiskyExpander) // mini expander but risk myself to take farther terr
                    {
                        // Priority order: the empty cell chosen by the fartherEmptyCellDistance
                        // rule, then the nearest empty cell, then own base.
                        if (!fartherEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return fartherEmptyCell;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.Safe) // play safe
                    {
                        // Priority order: own base first, then the nearest empty cell.
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                }
                else
                {
                    // The behaviour is the same as when this target was chosen, so the unit keeps
                    // heading for it even if this step's scan shows nearer candidates.
                    return prevTarget;
                }
            }
            else
            {
                // The target has been reached. This reads PreviousCellStatus rather than the
                // current status because Move has just passed 300 + id to ChangeUnitStatus for
                // this same cell.
                GridCell cell = GridManager.instance.GridCells[gridPosition.X][gridPosition.Y];
                int cellStatus = cell.PreviousCellStatus;

                int cellId;

                CellType cellType = CellType.None;

                // Decodes the owner the same way as WhoseCellIsThis. 500 and -1 are unowned (owner
                // 0); otherwise the last two digits give the owner, so 204 gives owner 4. An owned
                // status ending in 00 pauses the editor through Debug.Break, and execution
                // continues with owner 0.
                if (cellStatus == 500 || cellStatus == -1)
                {
                    cellId = 0;
                }
                else
                {
                    cellId = cellStatus % 100;

                    if (cellId == 0) Debug.Break();
                }

                // Example with id 3: status 204 is EnemyTrail, 103 is MyBase and 500 is Empty. An
                // owned status outside 100 to 399 leaves the type as None.
                if (cellId != id)
                {
                    if (cellId == 0)
                    {
                        cellType = CellType.Empty;
                    }
                    else if (cellStatus >= 100 && cellStatus < 200)
                    {
                        cellType = CellType.EnemyBase;
                    }
                    else if (cellStatus >= 200 && cellStatus < 300)
                    {
                        cellType = CellType.EnemyTrail;
                    }
                    else if (cellStatus >= 300 && cellStatus < 400)
                    {
                        cellType = CellType.EnemyHead;
                    }
                }
                else
                {
                    if (cellStatus >= 100 && cellStatus < 200)
                    {
                        cellType = CellType.MyBase;
                    }
                    else if (cellStatus >= 200 && cellStatus < 300)
                    {
                        cellType = CellType.MyTrail;
                    }
                    else if (cellStatus >= 300 && cellStatus < 400)
                    {
                        cellType = CellType.MyHead;
                    }
                }

                // On empty land, every list except EnemyStealer puts own base first.
                if (cellType == CellType.Empty) // on empty land
                {
                    if (curAIBehaviour == AIBehaviour.BloodThirst) // i want to kill someone
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.EnemyStealer) // i want land
                    {
                        // EnemyStealer is the one list in this case that prefers the nearest enemy
                        // base over own base.
                        if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.MiniExpander) // I want to expand my land as small as possible at the gamestart
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.RiskyExpander) // mini expander but risk myself to take farther terr
                    {
                        // RiskyExpander uses the same order as MiniExpander when standing on empty
                        // land.
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.Safe) // play safe
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                }
                else if (cellType == CellType.EnemyBase) // in enemy land
                {
                    // On enemy base, every behaviour uses exactly the same list it uses on empty
                    // land.
                    if (curAIBehaviour == AIBehaviour.BloodThirst) // i want to kill someone
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.EnemyStealer) // i want land
                    {
                        if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.MiniExpander) // I want to expand my land as small as possible at the gamestart
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.RiskyExpander) // mini expander but risk myself to take farther terr
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.Safe) // play safe
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                }
                else if (cellType == CellType.EnemyHead) // dead
                {
                    // The unit stood on an enemy head cell. The editor is paused and (0, 0) is
                    // returned.
                    GamePhoDebug.Log("You are death. No new target for you");
                    Debug.Break();
                    return new GridPosition(0, 0);
                }
                else if (cellType == CellType.EnemyTrail) // heyyy got it
                {
                    // On enemy trail, BloodThirst keeps chasing the nearest enemy trail first. The
                    // other behaviours use the same lists as on empty land.
                    if (curAIBehaviour == AIBehaviour.BloodThirst) // i want to kill someone
                    {
                        if (!closestEnemyTail.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyTail;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.EnemyStealer) // i want land
                    {
                        if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.MiniExpander) // I want to expand my land as small as possible at the gamestart
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.RiskyExpander) // mini expander but risk myself to take farther terr
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.Safe) // play safe
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                }
                else if (cellType == CellType.MyBase) // in my land
                {
                    // On own base, BloodThirst looks for enemy trail first, then own base, then
                    // empty cells. EnemyStealer and Safe keep their usual orders.
                    if (curAIBehaviour == AIBehaviour.BloodThirst) // i want to kill someone
                    {
                        if (!closestEnemyTail.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyTail;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.EnemyStealer) // i want land
                    {
                        if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.MiniExpander) // I want to expand my land as small as possible at the gamestart
                    {
                        // Standing inside own base, MiniExpander heads out to the nearest empty
                        // cell, then enemy base, and only then own base.
                        if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.RiskyExpander) // mini expander but risk myself to take farther terr
                    {
                        // RiskyExpander heads for fartherEmptyCell, then own base, then enemy
                        // base. This list does not fall back to closestEmptyCell.
                        if (!fartherEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return fartherEmptyCell;
                        }
                        else if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEnemyBase.Equals(GridPosition.MaxValue))
                        {
                            return closestEnemyBase;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                    else if (curAIBehaviour == AIBehaviour.Safe) // play safe
                    {
                        if (!closestBasePos.Equals(GridPosition.MaxValue))
                        {
                            return closestBasePos;
                        }
                        else if (!closestEmptyCell.Equals(GridPosition.MaxValue))
                        {
                            return closestEmptyCell;
                        }
                        else
                        {
                            return new GridPosition(100, 100);
                        }
                    }
                }
                else if (cellType.Equals(CellType.MyHead)) // this should be calculated before
                {
                    // The previous status was this unit's own head mark. The editor is paused and
                    // (0, 0) is returned.
                    GamePhoDebug.Log("This should never happen");
                    Debug.Break();
                    return new GridPosition(0, 0);
                }
                else if (cellType.Equals(CellType.None))
                {
                    // Covers any status the decoding above could not place. The editor is paused
                    // and (0, 0) is returned.
                    GamePhoDebug.Log("What is this shit! Debug this");
                    Debug.Break();
                    return new GridPosition(0, 0);
                }
            }

            // Reached when curAIBehaviour matches no branch, for example None, in either half of
            // the method.
            return new GridPosition(0, 0);
        }

        /// <summary>
        /// Commits the step planned by GetNextDirection. The cell being left has its head mark 300
        /// + id turned into the trail mark 200 + id, the transform target advances by one step
        /// vector, the new cell gets 300 + id, and gridPosition becomes nextGridPosition.
        /// previousDirection is copied from nextDirection first, so GetNextDirection on the
        /// following step can refuse to reverse.
        /// </summary>
        private void Move()
        {
            previousDirection = nextDirection;

            // The head mark is cleared before the trail mark is written to the same cell.
            RemovePreviousStatus(gridPosition, 300 + id);
            ChangeUnitStatus(gridPosition, 200 + id);

            ChooseDirection(nextDirection);

            // When GetNextDirection rejected its choice this step, nextTransformPositionDistance
            // and nextGridPosition still hold the values from the previous step and are reused
            // here.
            nextTranformPosition += nextTransformPositionDistance;

            ChangeUnitStatus(nextGridPosition, 300 + id);

            gridPosition = nextGridPosition;
        }

        /// <summary>
        /// Picks a random point whose absolute X and Y offsets from the unit add up to 20. m is
        /// drawn from 0 to 19; X moves by 20 - m and Y by m. The four sign combinations are tried
        /// in turn, each needing its bounds test and a coin flip from Random.Range(0, 2), and the
        /// loop draws a new m until one passes. Example at (30, 30) with m = 7: the candidates are
        /// (17, 23), (43, 23), (43, 37) and (17, 37).
        /// </summary>
        private GridPosition ChooseTargetPosition()
        {
            int distanceMultiplier = 5;
            int distance = 20;

            while (true)
            {
                distanceMultiplier = Random.Range(0, distance);

                // The bounds differ between quadrants. This one needs X > 1 and Y > 0 after the
                // offset, the next one needs Y > 1, and the upper sides must stay below AreaSize -
                // 1.
                if (gridPosition.X - (distance - distanceMultiplier) > 1 &&
                    gridPosition.Y - distanceMultiplier > 0 &&
                    Random.Range(0, 2) == 1)
                {
                    return new GridPosition(gridPosition.X - (distance - distanceMultiplier), gridPosition.Y - distanceMultiplier);
                }

                if (gridPosition.X + (distance - distanceMultiplier) < Values.instance.AreaSize - 1 &&
                    gridPosition.Y - distanceMultiplier > 1 &&
                    Random.Range(0, 2) == 1)
                {
                    return new GridPosition(gridPosition.X + (distance - distanceMultiplier), gridPosition.Y - distanceMultiplier);
                }

                if (gridPosition.X + (distance - distanceMultiplier) < Values.instance.AreaSize - 1 &&
                    gridPosition.Y + distanceMultiplier < Values.instance.AreaSize - 1 &&
                    Random.Range(0, 2) == 1)
                {
                    return new GridPosition(gridPosition.X + (distance - distanceMultiplier), gridPosition.Y + distanceMultiplier);
                }

                if (gridPosition.X - (distance - distanceMultiplier) > 1 &&
                    gridPosition.Y + distanceMultiplier < Values.instance.AreaSize - 1 &&
                    Random.Range(0, 2) == 1)
                {
                    return new GridPosition(gridPosition.X - (distance - distanceMultiplier), gridPosition.Y + distanceMultiplier);
                }
            }
        }

        /// <summary>
        /// Scans a sightX by sightY rectangle around the unit as concentric rings, working from the
        /// outside in. With 40 by 22, it spans X - 20 to X + 19 and Y - 11 to Y + 10, and eleven
        /// rings, the last one 20 by 2, cover all 880 cells, including the unit's own cell. Cells
        /// on index 0, or at AreaSize and beyond, are skipped and not counted in _totalCells.
        /// </summary>
        private void ObserveSight(int sightX, int sightY)
        {
            GridCell[][] _gridCells = GridManager.instance.GridCells;
            int _areaSize = Values.instance.AreaSize;

            int _x = gridPosition.X - sightX / 2;
            int _y = gridPosition.Y - sightY / 2;

            int _widthCount;
            int _heightCount;
            float _totalCells = 0;

            // Each pass walks one ring's perimeter exactly once. It goes up column _x from _y to
            // _y + sightY - 1 with both corners, along that top row from _x + 1 to the far corner,
            // down column _x + sightX - 1 to _y, then back along row _y stopping before both
            // corners. That is 2*sightX + 2*sightY - 4 cells, 120 for the outer 40 by 22 ring.
            while (sightX > 0 && sightY > 0)
            {
                _heightCount = _y;
                while (_heightCount <= _y + sightY - 1)
                {
                    // The inner test below is the one that decides. It excludes index 0 and
                    // AreaSize itself, both of which this outer test lets through.
                    if (_heightCount >= 0 && _heightCount <= _areaSize)
                    {
                        GridPosition p = new GridPosition(_x, _heightCount);

                        if (p.X > 0 && p.X < _areaSize && p.Y > 0 && p.Y < _areaSize)
                        {
                            AddPlayerList(WhoseCellIsThis(_gridCells[p.X][p.Y]));
                            _totalCells++;
                        }
                    }

                    _heightCount++;
                }

                _widthCount = _x + 1;
                while (_widthCount <= _x + sightX - 1)
                {
                    if (_widthCount >= 0 && _widthCount <= _areaSize)
                    {
                        GridPosition p = new GridPosition(_widthCount, _y + sightY - 1);

                        if (p.X > 0 && p.X < _areaSize && p.Y > 0 && p.Y < _areaSize)
                        {
                            AddPlayerList(WhoseCellIsThis(_gridCells[p.X][p.Y]));
                            _totalCells++;
                        }
                    }

                    _widthCount++;
                }

                _heightCount = _y + sightY - 2;
                while (_heightCount >= _y)
                {
                    if (_heightCount >= 0 && _heightCount <= _areaSize)
                    {
                        GridPosition p = new GridPosition(_x + sightX - 1, _heightCount);

                        if (p.X > 0 && p.X < _areaSize && p.Y > 0 && p.Y < _areaSize)
                        {
                            AddPlayerList(WhoseCellIsThis(_gridCells[p.X][p.Y]));
                            _totalCells++;
                        }
                    }

                    _heightCount--;
                }

                _widthCount = _x + sightX - 2;
                while (_widthCount >= _x + 1)
                {
                    if (_widthCount >= 0 && _widthCount <= _areaSize)
                    {
                        GridPosition p = new GridPosition(_widthCount, _y);

                        if (p.X > 0 && p.X < _areaSize && p.Y > 0 && p.Y < _areaSize)
                        {
                            AddPlayerList(WhoseCellIsThis(_gridCells[p.X][p.Y]));
                            _totalCells++;
                        }
                    }
                    _widthCount--;
                }
                // Shrinks the ring by one cell on every side. The loop ends once either size
                // reaches 0 or less, which takes 11 rings for a height of 22.
                _x += 1;
                _y += 1;
                sightX -= 2;
                sightY -= 2;
            }

            // An own record can exist from head or trail cells alone, so baseCount > 0 is what
            // ensures closestBasePos was set from one of this unit's base cells.
            if (playerArray[id] != null && playerArray[id].baseCount > 0)
            {
                closestBasePos = playerArray[id].closestBasePos;
            }

            // Percentages of the counted cells. For example, 110 enemy base cells out of 880 gives
            // ratio_100 = 12.5.
            ratio_100 = totalEnemyBase / _totalCells * 100;
            ratio_200 = totalEnemyTail / _totalCells * 100;
            ratio_500 = totalEmptyCell / _totalCells * 100;
        }

        /// <summary>
        /// Folds one classified cell into the scan state. It creates the owner's PlayerInfo on
        /// first sight and updates that owner's counters and nearest positions; enemy and empty
        /// cells also update the class-level totals and nearest-cell fields. Distances are measured
        /// from gridPosition. A stored position is replaced only by a strictly closer one, so among
        /// equally distant cells the first one visited in ring order stays.
        /// </summary>
        void AddPlayerList(PositionInfo info)
        {
            int _playerId = info.playerId;

            // Owner 0 gathers the unowned cells, so the empty-cell bookkeeping below lives in
            // playerArray[0].
            if (playerArray[_playerId] == null)
            {
                playerList.Add(_playerId);
                playerArray[_playerId] = new PlayerInfo();
            }

            PlayerInfo pInfo = playerArray[_playerId];

            int totalDistance = GridPosition.Distance(gridPosition, info.position);

            // A base cell of any owner updates that owner's nearest base. Only enemy base cells
            // also feed totalEnemyBase and closestEnemyBase.
            if (info.cellType == CellType.EnemyBase || info.cellType == CellType.MyBase)
            {
                int prevDistance = GridPosition.Distance(gridPosition, pInfo.closestBasePos);

                if (totalDistance < prevDistance)
                {
                    pInfo.closestBasePos = info.position;
                }

                pInfo.baseCount++;
                if (info.cellType == CellType.EnemyBase)
                {
                    totalEnemyBase += 1;

                    int prevDist = GridPosition.Distance(gridPosition, closestEnemyBase);

                    if (totalDistance < prevDist)
                    {
                        closestEnemyBase = info.position;
                    }
                }

            }
            else if (info.cellType == CellType.EnemyTrail || info.cellType == CellType.MyTrail)
            {
                // Trail cells mirror the base case, using closestTailPos and tailCount. Enemy
                // trail cells also feed totalEnemyTail and closestEnemyTail.
                int prevDistance = GridPosition.Distance(gridPosition, pInfo.closestTailPos);

                if (totalDistance < prevDistance)
                {
                    pInfo.closestTailPos = info.position;
                }

                pInfo.tailCount++;
                if (info.cellType == CellType.EnemyTrail)
                {
                    totalEnemyTail++;

                    int prevDist = GridPosition.Distance(gridPosition, closestEnemyTail);

                    if (totalDistance < prevDist)
                    {
                        closestEnemyTail = info.position;
                    }
                }
            }

            else if (info.cellType == CellType.EnemyHead || info.cellType == CellType.MyHead)
            {
                // Keeps the last head cell visited for this owner. Heads are counted only for
                // enemies.
                pInfo.headPosition = info.position;

                if (info.cellType == CellType.EnemyHead)
                {
                    totalEnemyHead++;
                }
            }
            else if (info.cellType == CellType.Empty)
            {
                // playerArray[0].closestBasePos serves as the running nearest empty cell, and
                // closestEmptyCell moves in step with it.
                int prevDistance = GridPosition.Distance(gridPosition, pInfo.closestBasePos);

                if (totalDistance < prevDistance)
                {
                    pInfo.closestBasePos = info.position;

                    closestEmptyCell = info.position;
                }

                // prevDistance is the distance to the nearest empty cell recorded before this one.
                // The first empty cell visited while that distance is at most
                // fartherEmptyCellDistance becomes fartherEmptyCell and is kept for the rest of
                // the scan. Example with the default 5: if the nearest empty cell so far is 4
                // away, the next empty cell visited is taken whatever its own distance.
                if (prevDistance <= fartherEmptyCellDistance && fartherEmptyCell.Equals(GridPosition.MaxValue))
                {
                    this.fartherEmptyCell = info.position;
                }

                // Empty cells add to playerArray[0].baseCount rather than to a separate counter.
                pInfo.baseCount++;
                totalEmptyCell += 1;
            }
        }

        /// <summary>
        /// Clears everything one scan accumulates: the counters, the ratios, the nearest-cell
        /// sentinels, the owner list and playerArray. closestBasePos, prevTarget and RiskMeter are
        /// left unchanged.
        /// </summary>
        private void ResetValues()
        {
            totalEnemyHead = 0f;
            totalEnemyTail = 0f;
            totalEnemyBase = 0f;
            totalEmptyCell = 0f;

            ratio_100 = 0f;
            ratio_200 = 0f;
            ratio_500 = 0f;

            closestEmptyCell = GridPosition.MaxValue;
            fartherEmptyCell = GridPosition.MaxValue;

            closestEnemyTail = GridPosition.MaxValue;
            closestEnemyBase = GridPosition.MaxValue;

            playerList.Clear();

            // A new array is allocated rather than clearing entries, so no PlayerInfo from the
            // previous scan carries over.
            playerArray = new PlayerInfo[Values.instance.MaxPlayerSize + 1];
        }

        /// <summary>
        /// Per-owner summary for one scan, created by AddPlayerList. The MaxValue defaults mark
        /// positions that have not been found yet.
        /// </summary>
        private class PlayerInfo
        {
            public int playerId = -1;
            public int tailCount = 0;
            public int baseCount = 0;

            public GridPosition headPosition = GridPosition.MaxValue;

            public GridPosition closestTailPos = GridPosition.MaxValue;
            public GridPosition closestBasePos = GridPosition.MaxValue;
        }

        /// <summary>
        /// One classified cell as returned by WhoseCellIsThis: the owner id (0 when unowned), the
        /// grid position, and the CellType relative to this unit.
        /// </summary>
        private class PositionInfo
        {
            public int playerId;
            public GridPosition position;
            public CellType cellType;

            public PositionInfo(int _playerId, GridPosition _position, CellType _cellType)
            {
                playerId = _playerId;
                position = _position;
                cellType = _cellType;
            }
        }

        /// <summary>
        /// Uses the same decoding as ChooseAITargetPosition, but on the current CellStatus. Example
        /// with id 2: 302 is MyHead, 105 is EnemyBase and -1 is Empty.
        /// </summary>
        PositionInfo WhoseCellIsThis(GridCell _cell)
        {
            int _playerId;
            int _cellStatus = _cell.CellStatus;

            if (_cellStatus == 500 || _cellStatus == -1)
            {
                _playerId = 0;
            }
            else
            {
                _playerId = _cellStatus % 100;

                // Statuses such as 100, 200 or 300 give owner 0 and pause the editor. The cell
                // then goes down the owner-0 path below.
                if (_playerId == 0)
                {
                    Debug.Break();
                }
            }

            CellType _cellType = CellType.None;
            if (_playerId != id)
            {
                if (_playerId == 0)
                {
                    _cellType = CellType.Empty;
                }
                else if (_cellStatus >= 100 && _cellStatus < 200)
                {
                    _cellType = CellType.EnemyBase;
                }
                else if (_cellStatus >= 200 && _cellStatus < 300)
                {
                    _cellType = CellType.EnemyTrail;
                }
                else if (_cellStatus >= 300 && _cellStatus < 400)
                {
                    _cellType = CellType.EnemyHead;
                }
            }
            else
            {
                if (_cellStatus >= 100 && _cellStatus < 200)
                {
                    _cellType = CellType.MyBase;
                }
                else if (_cellStatus >= 200 && _cellStatus < 300)
                {
                    _cellType = CellType.MyTrail;
                }
                else if (_cellStatus >= 300 && _cellStatus < 400)
                {
                    _cellType = CellType.MyHead;
                }
            }

            return new PositionInfo(_playerId, _cell.position, _cellType);
        }

        /// <summary>
        /// Turns the target into one step. The signs of diffX and diffY select a preference order
        /// that lists the gap-closing directions first. Each neighbour gets a cost, which is
        /// int.MaxValue when it lies outside the one-cell border or on this unit's own trail. The
        /// chosen direction is written to nextDirection, nextTransformPositionDistance and
        /// nextGridPosition, unless it reverses previousDirection; then those fields keep their
        /// earlier values.
        /// </summary>
        private void GetNextDirection(GridPosition targetPosition)
        {
            int[] distanceCost = new int[4];
            GridPosition[] gridArray = new GridPosition[4];

            List<int> dirPrior = new List<int>();

            // Example: at (10, 10) with target (5, 15), diffX = -5 and diffY = 5 select case D.
            // Right (10, 11) is tried first, then Down (9, 10), then Up, then Left.
            int diffX = targetPosition.X - gridPosition.X;
            int diffY = targetPosition.Y - gridPosition.Y;

            GridPosition tempPos;

            int dir = 0;
            // Right and Left move Y by plus and minus 1, and Up and Down move X by plus and minus
            // 1. This is the same mapping used when nextGridPosition is set at the end.
            if (diffX < 0 && diffY > 0) // D
            {
                GamePhoDebug.Log("D");
                tempPos = gridPosition + new GridPosition(0, 1);
                distanceCost[(int)UnitDirection.Right] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(-1, 0);
                distanceCost[(int)UnitDirection.Down] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(1, 0);
                distanceCost[(int)UnitDirection.Up] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
            int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, -1);
                distanceCost[(int)UnitDirection.Left] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                GridPosition.Distance(tempPos, targetPosition) :
            int.MaxValue;

                dirPrior.Add((int)UnitDirection.Right);
                dirPrior.Add((int)UnitDirection.Down);
                dirPrior.Add((int)UnitDirection.Up);
                dirPrior.Add((int)UnitDirection.Left);
            }
            else if (diffX >= 0 && diffY > 0) // B
            {
                GamePhoDebug.Log("B");
                tempPos = gridPosition + new GridPosition(0, 1);
                distanceCost[(int)UnitDirection.Right] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(1, 0);
                distanceCost[(int)UnitDirection.Up] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(-1, 0);
                distanceCost[(int)UnitDirection.Down] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, -1);
                distanceCost[(int)UnitDirection.Left] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                GridPosition.Distance(tempPos, targetPosition) :
            int.MaxValue;

                dirPrior.Add((int)UnitDirection.Right);
                dirPrior.Add((int)UnitDirection.Up);
                dirPrior.Add((int)UnitDirection.Down);
                dirPrior.Add((int)UnitDirection.Left);
            }
            else if (diffX >= 0 && diffY < 0) // A
            {
                // diffX = 0 falls into case A or case B depending on the sign of diffY.
                GamePhoDebug.Log("A");
                tempPos = gridPosition + new GridPosition(0, -1);
                distanceCost[(int)UnitDirection.Left] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(1, 0);
                distanceCost[(int)UnitDirection.Up] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(-1, 0);
                distanceCost[(int)UnitDirection.Down] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, 1);
                distanceCost[(int)UnitDirection.Right] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                dirPrior.Add((int)UnitDirection.Left);
                dirPrior.Add((int)UnitDirection.Up);
                dirPrior.Add((int)UnitDirection.Down);
                dirPrior.Add((int)UnitDirection.Right);
            }
            else if (diffX < 0 && diffY < 0) // C
            {
                GamePhoDebug.Log("C");
                tempPos = gridPosition + new GridPosition(0, -1);
                distanceCost[(int)UnitDirection.Left] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(-1, 0);
                distanceCost[(int)UnitDirection.Down] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(1, 0);
                distanceCost[(int)UnitDirection.Up] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, 1);
                distanceCost[(int)UnitDirection.Right] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                dirPrior.Add((int)UnitDirection.Left);
                dirPrior.Add((int)UnitDirection.Down);
                dirPrior.Add((int)UnitDirection.Up);
                dirPrior.Add((int)UnitDirection.Right);
            }
            else if (diffX < 0 && diffY == 0) // Line between C and D
            {
                // Each straight-line case puts the single gap-closing direction first and the
                // opposite direction last.
                GamePhoDebug.Log("Line between C and D");
                tempPos = gridPosition + new GridPosition(-1, 0);
                distanceCost[(int)UnitDirection.Down] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, 1);
                distanceCost[(int)UnitDirection.Right] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, -1);
                distanceCost[(int)UnitDirection.Left] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(1, 0);
                distanceCost[(int)UnitDirection.Up] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                GridPosition.Distance(tempPos, targetPosition) :
            int.MaxValue;

                dirPrior.Add((int)UnitDirection.Down);
                dirPrior.Add((int)UnitDirection.Right);
                dirPrior.Add((int)UnitDirection.Left);
                dirPrior.Add((int)UnitDirection.Up);
            }
            else if (diffX > 0 && diffY == 0) // Line between A and B
            {
                GamePhoDebug.Log("Line between A and B");
                tempPos = gridPosition + new GridPosition(1, 0);
                distanceCost[(int)UnitDirection.Up] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, 1);
                distanceCost[(int)UnitDirection.Right] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(0, -1);
                distanceCost[(int)UnitDirection.Left] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                    GridPosition.Distance(tempPos, targetPosition) :
                    int.MaxValue;

                tempPos = gridPosition + new GridPosition(-1, 0);
                distanceCost[(int)UnitDirection.Down] = IsCellInsideBorder(tempPos) && IsNotOwnTrail(tempPos) ?
                GridPosition.Distance(tempPos, targetPosition) :
            int.MaxValue;

                dirPrior.Add((int)UnitDirection.Up);
                dirPrior.Add((int)UnitDirection.Right);
                dirPrior.Add((int)UnitDirection.Left);
                dirPrior.Add((int)UnitDirection.Down);
            }

            // min is not lowered inside the loop, so this takes the first direction in preference
            // order whose cost is below int.MaxValue, not the lowest cost. When the unit stands on
            // the target, no case matches and dirPrior stays empty. In that case, or when all four
            // neighbours cost int.MaxValue, dir remains 0.
            int min = int.MaxValue;
            for (int i = 0; i < dirPrior.Count; i++)
            {
                if (distanceCost[dirPrior[i]] < min)
                {
                    dir = dirPrior[i];
                    GamePhoDebug.Log(dir);
                    break;
                }
            }

            GamePhoDebug.Log("dir : " + ((UnitDirection)dir) + " -- target pos : " + targetPosition + " -- grid pos : " + gridPosition);

            UnitDirection direction = (UnitDirection)dir;

            // A direction opposite to previousDirection matches none of these branches, so nothing
            // below is assigned.
            if (direction == UnitDirection.Left && previousDirection != UnitDirection.Right)
            {
                nextDirection = direction;

                nextTransformPositionDistance = Vector3.left;
                // The world step is the unit vector divided by divider, and Move adds it to
                // nextTranformPosition.
                nextTransformPositionDistance /= divider;
                nextGridPosition = gridPosition + new GridPosition(0, -1);
            }
            else if ((direction == UnitDirection.Right) && (previousDirection != UnitDirection.Left))
            {
                nextDirection = direction;

                nextTransformPositionDistance = Vector3.right;
                nextTransformPositionDistance /= divider;
                nextGridPosition = gridPosition + new GridPosition(0, 1);
            }
            else if ((direction == UnitDirection.Up) && (previousDirection != UnitDirection.Down))
            {
                nextDirection = direction;

                nextTransformPositionDistance = Vector3.up;
                nextTransformPositionDistance /= divider;
                nextGridPosition = gridPosition + new GridPosition(1, 0);
            }
            else if ((direction == UnitDirection.Down) && (previousDirection != UnitDirection.Up))
            {
                nextDirection = direction;

                nextTransformPositionDistance = Vector3.down;
                nextTransformPositionDistance /= divider;
                nextGridPosition = gridPosition + new GridPosition(-1, 0);
            }
        }

        private bool IsCellInsideBorder(GridPosition pos)
        {
            return IsCellInsideBorder(pos.X, pos.Y);
        }

        private bool IsCellInsideBorder(int x, int y)
        {
            // Keeps a one-cell margin on every side: valid coordinates are 1 to AreaSize - 2
            // inclusive. Neighbours outside this are given cost int.MaxValue, so they also guard
            // the GridCells index in IsNotOwnTrail, which runs only after this check passes.
            return x >= 1 && y >= 1 && x < Values.instance.AreaSize - 1 && y < Values.instance.AreaSize - 1;
        }

        /// <summary>
        /// Rejects any cell whose status mod 200 equals id. With id 3, 203 gives 3 and is rejected;
        /// 103 and 303 both give 103, so own base and own head are allowed.
        /// </summary>
        private bool IsNotOwnTrail(GridPosition pos)
        {
            GridCell gridCell = GridManager.instance.GridCells[pos.X][pos.Y];
            return !((gridCell.CellStatus % 200) == id);
        }
        #endregion
    }
}
