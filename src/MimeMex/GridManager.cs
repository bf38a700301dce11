/*
 * Keeps a square board of cell statuses for a grid game and settles, once per frame, what the
 * units' reported moves do to it. Units raise static events that only add or remove pending status
 * entries on cells. LateUpdate then runs CellUpdate, which fills areas queued for closing,
 * resolves each cell's pending entries in a spiral pass through CheckCell, wipes the units listed
 * on DeathList and respawns them from a pool, then recomputes scores and recolors the cells near
 * the camera. In a status value the hundreds part gives its kind (100, 200 and 300 ranges, 500 for
 * a free cell, -1 for the border) and the remainder gives the unit id, which is the units slot
 * index plus one. ResetGame and the event handlers assume Start has already built the grid, the
 * pool and the slot arrays that every other method indexes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.Profiling;

namespace MimeMex
{
    /// <summary>
    /// Serves as the scene-wide instance; the grid is square and indexed [x][y], and CellChecker's
    /// spiral and the whole-grid loops rely on that by using gridCells.Length for both axes.
    /// </summary>
    public class GridManager : MonoBehaviour
    {

        /// <summary>
        /// Jagged array of areaSize by areaSize cells; its outer ring holds -1 and forms the
        /// border.
        /// </summary>
        private GridCell[][] gridCells;
        /// <summary>
        /// Pool of parked unit transforms: a unit is made by adding a Unit component to a dequeued
        /// transform, and it returns here with that component destroyed when it dies or the game
        /// resets.
        /// </summary>
        Queue<Transform> emptyUnits;
        /// <summary>
        /// Slot i holds the unit whose id is i + 1. A slot counts as free when it is null, and that
        /// includes a slot whose component was destroyed, because Unity's == reports destroyed
        /// objects as null.
        /// </summary>
        Unit[] units;

        public static GridManager instance = null;

        /// <summary>
        /// Ids of units to remove, added here by CheckCell and OnApplicationPause and processed and
        /// cleared within the same CellUpdate; an id can appear more than once.
        /// </summary>
        public List<int> DeathList = new List<int>();

        public ScoreUIController scoreUI;
        public FollowingCamera camera;

        /// <summary>
        /// Ids whose closed loop was detected by the removal event; each entry triggers one
        /// FillPlayerArea call in the next CellUpdate.
        /// </summary>
        private List<int> toBeFill = new List<int>();
        /// <summary>
        /// Ids already filled during one CheckFill or CheckFill2 scan, so each id fills at most
        /// once per scan.
        /// </summary>
        private List<int> filledPlayerList = new List<int>();

        /// <summary>
        /// Scratch lists reused by every CheckCell call to sort a cell's pending entries by range
        /// without allocating for each cell.
        /// </summary>
        List<int> list_100 = new List<int>();
        List<int> list_200 = new List<int>();
        List<int> list_300 = new List<int>();


        public GridCell[][] GridCells { get { return gridCells; } }

        /// <summary>
        /// Side length of the square grid, copied from Values in Start; IsCellInsideBorder and
        /// CreateNewGrid's border test both read it.
        /// </summary>
        private int areaSize;

        /// <summary>
        /// Indexed by unit id, not by slot. FillPlayerArea stores here how many cells a unit
        /// claimed in its last fill, and CheckCell lets the largest count win when several units
        /// claim one cell.
        /// </summary>
        public int[] SquaresClosedByPlayer;

        #region Event Subscriptions
        /// <summary>
        /// The handlers only queue entries on cells; nothing on the grid is resolved until
        /// LateUpdate.
        /// </summary>
        private void OnEnable()
        {
            Unit.OnStatusChanged += Unit_OnUnitStatusChanged;
            Unit.OnPreviousStatusRemoved += Unit_OnPreviousUnitStatusRemoved;
        }

        private void OnDisable()
        {
            Unit.OnStatusChanged -= Unit_OnUnitStatusChanged;
            Unit.OnPreviousStatusRemoved -= Unit_OnPreviousUnitStatusRemoved;
        }
        #endregion

        public void ResetGame()
        {
            // Stops pending respawn and menu coroutines first, so none of them can place a base on
            // the new grid.
            StopAllCoroutines();

            // Every live unit is parked off the board, goes back to the pool and loses its Unit
            // component, which leaves every slot free for the spawns below.
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i] != null)
                {
                    units[i].transform.position = new Vector3(-100, -100, 0);
                    emptyUnits.Enqueue(units[i].transform);
                    DestroyImmediate(units[i].GetComponent<Unit>());
                    units[i] = null;
                }
            }

            // The new grid replaces the old one whole, so all statuses and pending entries are
            // dropped together.
            gridCells = CreateNewGrid(areaSize);
            SquaresClosedByPlayer = new int[units.Length];


            int length = Values.instance.names.Length;
            // Fills all but two slots with AI bases. Each base side is drawn from BaseSize to 19,
            // because the integer Random.Range excludes its maximum.
            for (int i = 0; i < Values.instance.MaxPlayerSize - 2; i++)
            {
                CreateNewBaseAtStart(Values.instance.names[UnityEngine.Random.Range(0, length)], UnitType.AI, UnityEngine.Random.Range(Values.instance.BaseSize, 20), UnityEngine.Random.Range(Values.instance.BaseSize, 20));
            }
        }

        /// <summary>
        /// Records a unit's new status as a pending entry for CheckCell to settle later. Positions
        /// outside the grid are dropped.
        /// </summary>
        private void Unit_OnUnitStatusChanged(GridPosition gridPosition, int status)
        {
            if (gridPosition.X >= 0 && gridPosition.Y >= 0 && gridPosition.X < areaSize && gridPosition.Y < areaSize)
            {
                gridCells[gridPosition.X][gridPosition.Y].statusActions.Add(status);
            }
            else
            {
            }
        }

        /// <summary>
        /// Removes one pending entry and detects a closed loop: the removed status is a unit's
        /// 300-range entry, the cell is that unit's own 100-range area, and a 4-way neighbour's
        /// status modulo 200 equals the id. For id 5, taking 305 off a 105 cell that sits next to a
        /// 205 cell queues 5 for filling.
        /// </summary>
        private void Unit_OnPreviousUnitStatusRemoved(GridPosition gridPosition, int status)
        {
            if (gridPosition.X >= 0 && gridPosition.Y >= 0 && gridPosition.X < areaSize && gridPosition.Y < areaSize)
            {
                // List.Remove drops only the first matching entry, so a duplicate status stays
                // pending.
                if (gridCells[gridPosition.X][gridPosition.Y].statusActions.Contains(status))
                {
                    gridCells[gridPosition.X][gridPosition.Y].statusActions.Remove(status);
                }

                GridCell current = gridCells[gridPosition.X][gridPosition.Y];
                int id = status % 100;

                if (current.CellStatus % 100 == id && status >= 300 && status % 300 == id && current.CellStatus >= 100 && current.CellStatus < 200)
                {
                    // Each matching neighbour adds the id again, so a cell touching two such
                    // neighbours queues two fills.
                    GridCell[] w_4 = Get4wayOfCell(current);

                    for (int i = 0; i < w_4.Length; i++)
                    {
                        if (w_4[i].CellStatus % 200 == id)
                        {
                            toBeFill.Add(id);
                        }
                    }
                }
            }
            else
            {
            }
        }

        void OnApplicationPause(bool paused)
        {
            // When the game resumes with a living player (playerId above 0), the player's id is
            // queued for removal, so the next CellUpdate ends that player's run.
            if (!paused && Values.instance.playerId > 0)
            {
                DeathList.Insert(0, Values.instance.playerId);
            }
        }

        #region Unity Methods

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // Only one instance stays registered; the static reference is the one every other
                // script reads, so the new one takes the destroyed one's place.
                Destroy(instance);
                instance = this;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Order matters here: areaSize is set before CreateNewGrid, whose border test reads
            // it, and units is sized before SquaresClosedByPlayer copies its length.
            areaSize = Values.instance.AreaSize;
            emptyUnits = new Queue<Transform>();
            // Builds the whole unit pool up front, one transform per slot, each parked off the
            // board until a base needs it.
            for (int i = 0; i < Values.instance.MaxPlayerSize; i++)
            {
                emptyUnits.Enqueue(Instantiate(Values.instance.EmptyUnitPrefab, new Vector3(-50, -50, 0), Quaternion.identity) as Transform);
            }

            units = new Unit[Values.instance.MaxPlayerSize];
            gridCells = CreateNewGrid(areaSize);
            SquaresClosedByPlayer = new int[units.Length];

            int length = Values.instance.names.Length;
            // Same AI spawn as in ResetGame; CreateNewBaseAtStart may still replace the name drawn
            // here with another random one.
            for (int i = 0; i < Values.instance.MaxPlayerSize - 2; i++)
            {
                CreateNewBaseAtStart(Values.instance.names[UnityEngine.Random.Range(0, length)], UnitType.AI, UnityEngine.Random.Range(Values.instance.BaseSize, 20), UnityEngine.Random.Range(Values.instance.BaseSize, 20));
            }
        }

        /// <summary>
        /// Unity calls LateUpdate after every Update of the frame, so entries queued by events
        /// raised during Update are all present when CellUpdate resolves them.
        /// </summary>
        void LateUpdate()
        {
            CellUpdate();
        }

        #endregion

        #region PlayerEvents
        /// <summary>
        /// Zooms the camera in and places the player's base with the MinSpawnDist margin that
        /// CreateNewBase uses.
        /// </summary>
        public void CreatePlayerBase(string name)
        {
            camera.ZoomIn();
            CreateNewBase(name, UnitType.Player, Values.instance.BaseSize, Values.instance.BaseSize);
        }
        #endregion

        /// <summary>
        /// Returns the first free slot; the unit id for that slot is the result plus one. -1 means
        /// every slot is taken.
        /// </summary>
        private int GetEmptyPlayerIndex()
        {
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i] == null)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Places a base in the first free slot at game start. Up to 10 random tries look for a
        /// window two cells larger than the base on each axis in which every cell is 500, and the
        /// base sits one cell inside that window, so a free ring surrounds it. The base cells are
        /// written straight to CellStatus. When every try fails, the retry goes through
        /// CreateNewBase on a later frame.
        /// </summary>
        private void CreateNewBaseAtStart(string name, UnitType type, int baseSizeX, int baseSizeY)
        {
            int index = GetEmptyPlayerIndex() + 1;
            // Base baslangic Index
            int startX = 0;
            int startY = 0;

            // Base baslangici icin gereken en az uzaklik
            int distanceToStart = Values.instance.MinSpawnDist;

            // Kac kere calitigi
            int trys = 0;
            bool blocked = false;

            // isEmpty kontrolu icin yukaride olmasina gerek yok ama elegancg olsun diye bunu bura aldim
            int temp_s_x = baseSizeX + 2;
            int temp_s_y = baseSizeY + 2;

            // Base baslangici ayarlaniyor, arada 1 bosluk olsun diye 1 den basliyorum
            do
            {
                blocked = false;
                trys++;
                // The integer Random.Range excludes its maximum, so the highest startX is areaSize
                // - 2 - temp_s_x, and the window's last column is then areaSize - 3, clear of the
                // border.
                startX = UnityEngine.Random.Range(1, areaSize - 1 - temp_s_x);
                startY = UnityEngine.Random.Range(1, areaSize - 1 - temp_s_y);

                for (int x = 0; x < temp_s_x; x++)
                {
                    for (int y = 0; y < temp_s_y; y++)
                    {
                        if (gridCells[startX + x][startY + y].CellStatus != 500)
                        {
                            blocked = true;
                            break;
                        }
                    }

                    if (blocked) break;
                }

            } while (blocked && trys < 10);


            // Moves from the window's corner to the base's corner, inside the free ring.
            startX++;
            startY++;


            // Base baslangici icin gereken en az uzaklikka base kondu mu
            if (!blocked)
            {
                for (int x = 0; x < baseSizeX; x++)
                {
                    for (int y = 0; y < baseSizeY; y++)
                    {
                        // Written directly rather than queued, so these cells change at once
                        // instead of waiting for a CheckCell pass.
                        gridCells[startX + x][startY + y].CellStatus = 100 + index;
                    }
                }


                // Rastgele baslangic gonderme yonu ataniyor
                UnitDirection dir = (UnitDirection)UnityEngine.Random.Range(0, 4);
                // The unit starts at the middle of the base edge that its direction faces: Up uses
                // the highest x, Right the highest y, Down the lowest x, and the remaining
                // direction the lowest y. A 5 by 5 base at (10, 20) facing Up starts at (14, 22).
                GridPosition startPosition;

                if (dir == UnitDirection.Up)
                {
                    startPosition = new GridPosition(startX + baseSizeX - 1, startY + (baseSizeY - 1) / 2);
                }
                else if (dir == UnitDirection.Right)
                {
                    startPosition = new GridPosition(startX + (baseSizeX - 1) / 2, startY + baseSizeY - 1);
                }
                else if (dir == UnitDirection.Down)
                {
                    startPosition = new GridPosition(startX, startY + (baseSizeY - 1) / 2);
                }
                else
                {
                    startPosition = new GridPosition(startX + (baseSizeX - 1) / 2, startY);
                }

                // Nothing fills a slot between the first lookup and this one, so emptyIndex equals
                // index - 1, and the unit's id matches the value written to the cells.
                int emptyIndex = GetEmptyPlayerIndex();

                if (type == UnitType.Player)
                {
                    // Stores the human player's id; OnApplicationPause reads it to tell whether a
                    // player is alive, and DeathListRemover resets it.
                    Values.instance.playerId = emptyIndex + 1;

                    Transform a = emptyUnits.Dequeue();
                    a.gameObject.AddComponent<Player>();
                    a.GetComponent<Player>().Initialize(emptyIndex + 1, name, startPosition, dir);
                    units[emptyIndex] = a.GetComponent<Player>();
                    UIScreenController.instance.OpenGame();
                }
                else if (type == UnitType.AI)
                {
                    // Two times in three the name passed in is replaced with a random one from
                    // Values.instance.names, because Random.Range(0, 3) yields 0, 1 or 2.
                    if (UnityEngine.Random.Range(0, 3) != 0)
                    {
                        name = Values.instance.names[UnityEngine.Random.Range(0, Values.instance.names.Length)];
                    }

                    // With debugEnabled the opponents are AIOV2, whose debug lines GamePhoDebug shows.
                    Transform a = emptyUnits.Dequeue();
                    Unit ai = Values.instance.debugEnabled ? (Unit)a.gameObject.AddComponent<AIOV2>() : a.gameObject.AddComponent<AI>();
                    ai.Initialize(emptyIndex + 1, name, startPosition, dir);
                    units[emptyIndex] = ai;
                }
            }
            else
            {
                // istenilen uzaklikta bos alan bulunamadi. tekrar dene
                StartCoroutine(WaitAndCreateBase(name, type, baseSizeX, baseSizeY));
            }
        }

        /// <summary>
        /// Works like CreateNewBaseAtStart, with two differences: the free margin around the base
        /// is MinSpawnDist cells wide, and the base cells are queued as 100-range entries instead
        /// of being written directly. It is used for the player, for respawns and for retries.
        /// </summary>
        private void CreateNewBase(string name, UnitType type, int baseSizeX, int baseSizeY)
        {
            int index = GetEmptyPlayerIndex() + 1;
            // Base baslangic Index
            int startX = 0;
            int startY = 0;

            // Base baslangici icin gereken en az uzaklik
            int distanceToStart = Values.instance.MinSpawnDist;

            // Kac kere calitigi
            int trys = 0;
            bool blocked = false;

            // isEmpty kontrolu icin yukaride olmasina gerek yok ama elegancg olsun diye bunu bura aldim
            int temp_s_x = baseSizeX + distanceToStart * 2;
            int temp_s_y = baseSizeY + distanceToStart * 2;

            // Base baslangici ayarlaniyor, arada 1 bosluk olsun diye 1 den basliyorum
            do
            {
                blocked = false;
                trys++;
                startX = UnityEngine.Random.Range(1, areaSize - 1 - temp_s_x);
                startY = UnityEngine.Random.Range(1, areaSize - 1 - temp_s_y);

                for (int x = 0; x < temp_s_x; x++)
                {
                    for (int y = 0; y < temp_s_y; y++)
                    {
                        if (gridCells[startX + x][startY + y].CellStatus != 500)
                        {
                            blocked = true;
                            break;
                        }
                    }

                    if (blocked) break;
                }

            } while (blocked && trys < 10);


            startX += distanceToStart;
            startY += distanceToStart;


            // Base baslangici icin gereken en az uzaklikka base kondu mu
            if (!blocked)
            {
                for (int x = 0; x < baseSizeX; x++)
                {
                    for (int y = 0; y < baseSizeY; y++)
                    {
                        // Queued rather than written; CheckCell's 100-range branch turns each
                        // entry into CellStatus 100 + id on the next LateUpdate, provided no 200-
                        // or 300-range entry is pending on that cell.
                        gridCells[startX + x][startY + y].statusActions.Add(100 + index);
                    }
                }


                // Rastgele baslangic gonderme yonu ataniyor
                UnitDirection dir = (UnitDirection)UnityEngine.Random.Range(0, 4);
                GridPosition startPosition;

                if (dir == UnitDirection.Up)
                {
                    startPosition = new GridPosition(startX + baseSizeX - 1, startY + (baseSizeY - 1) / 2);
                }
                else if (dir == UnitDirection.Right)
                {
                    startPosition = new GridPosition(startX + (baseSizeX - 1) / 2, startY + baseSizeY - 1);
                }
                else if (dir == UnitDirection.Down)
                {
                    startPosition = new GridPosition(startX, startY + (baseSizeY - 1) / 2);
                }
                else
                {
                    startPosition = new GridPosition(startX + (baseSizeX - 1) / 2, startY);
                }

                int emptyIndex = GetEmptyPlayerIndex();

                if (type == UnitType.Player)
                {
                    Values.instance.playerId = emptyIndex + 1;

                    Transform a = emptyUnits.Dequeue();
                    a.gameObject.AddComponent<Player>();
                    a.GetComponent<Player>().Initialize(emptyIndex + 1, name, startPosition, dir);
                    units[emptyIndex] = a.GetComponent<Player>();
                    UIScreenController.instance.OpenGame();
                }
                else if (type == UnitType.AI)
                {
                    if (UnityEngine.Random.Range(0, 3) != 0)
                    {
                        name = Values.instance.names[UnityEngine.Random.Range(0, Values.instance.names.Length)];
                    }

                    // With debugEnabled the opponents are AIOV2, whose debug lines GamePhoDebug shows.
                    Transform a = emptyUnits.Dequeue();
                    Unit ai = Values.instance.debugEnabled ? (Unit)a.gameObject.AddComponent<AIOV2>() : a.gameObject.AddComponent<AI>();
                    ai.Initialize(emptyIndex + 1, name, startPosition, dir);
                    units[emptyIndex] = ai;
                }
            }
            else
            {
                // istenilen uzaklikta bos alan bulunamadi. tekrar dene
                StartCoroutine(WaitAndCreateBase(name, type, baseSizeX, baseSizeY));
            }
        }

        /// <summary>
        /// For the player, the loading screen is shown while waiting. After one frame this calls
        /// CreateNewBase, which starts this coroutine again if it fails, so the attempt repeats
        /// frame by frame until a free window turns up.
        /// </summary>
        IEnumerator WaitAndCreateBase(string name, UnitType type, int baseSizeX, int baseSizeY)
        {
            if (type == UnitType.Player)
            {
                UIScreenController.instance.OpenLoading();
            }

            yield return new WaitForEndOfFrame();
            CreateNewBase(name, type, baseSizeX, baseSizeY);
        }

        public GridCell GetGridCell(int row, int column)
        {
            // [row][column] here means the same as [x][y]; nothing checks the range, so callers
            // must pass indexes below areaSize.
            return gridCells[row][column];
        }

        /// <summary>
        /// Order within the frame: queued fills run first, so the 100-range entries they add are
        /// resolved by CellChecker in the same call. CellChecker then adds collisions to DeathList,
        /// the dead are removed, scores are refreshed and the lists cleared only if something
        /// happened, and coloring comes last.
        /// </summary>
        private void CellUpdate()
        {
            if (toBeFill.Count > 0)
            {

                // A duplicate id fills again, which recomputes the same area and queues its
                // entries a second time.
                foreach (int id in toBeFill)
                {
                    FillPlayerArea(id);
                }
            }

            CellChecker();
            DeathListRemover();

            // toBeFill is cleared only here, and this point is reached whenever it had entries;
            // DeathList is cleared only after DeathListRemover has used it.
            if (DeathList.Count > 0 || toBeFill.Count > 0)
            {
        

                GetScores();
                toBeFill.Clear();
                DeathList.Clear();
            }

            ColorCameraView();
        }

        /// <summary>
        /// Scans the whole grid for the same closing pattern as the removal handler, but looks only
        /// at each cell's first pending entry. Through filledPlayerList each id fills at most once
        /// per scan, and scores are refreshed if anything was filled.
        /// </summary>
        private void CheckFill()
        {
            // Filled mı diye arama yaan fill*******************************
            for (int x = 0; x < gridCells.Length; x++)
            {
                for (int y = 0; y < gridCells.Length; y++)
                {
                    GridCell current = gridCells[x][y];

                    if (current.statusActions.Count > 0)
                    {
                        int id = current.statusActions[0] % 100;

                        if (current.CellStatus % 100 == id && current.statusActions[0] >= 300 && current.statusActions[0] % 300 == id && current.CellStatus >= 100 && current.CellStatus < 200 && !filledPlayerList.Contains(id))
                        {
                            GridCell[] w_4 = Get4wayOfCell(current);

                            for (int i = 0; i < w_4.Length; i++)
                            {
                                if (w_4[i].CellStatus % 200 == id)
                                {
                                    FillPlayerArea(id);
                                    filledPlayerList.Add(id);
                                }
                            }
                        }
                    }
                }
            }

            if (filledPlayerList.Count > 0)
            {
         

                GetScores();
                filledPlayerList.Clear();
            }
        }

        /// <summary>
        /// Same scan and fill as CheckFill.
        /// </summary>
        private void CheckFill2()
        {
            // Filled mı diye arama yaan fill*******************************
         for (int x = 0; x < gridCells.Length; x++)
            {
                for (int y = 0; y < gridCells.Length; y++)
                {
                    GridCell current = gridCells[x][y];

                    if (current.statusActions.Count > 0)
                    {
                        int id = current.statusActions[0] % 100;

                        if (current.CellStatus % 100 == id && current.statusActions[0] >= 300 && current.statusActions[0] % 300 == id && current.CellStatus >= 100 && current.CellStatus < 200 && !filledPlayerList.Contains(id))
                        {
                            GridCell[] w_4 = Get4wayOfCell(current);

                            for (int i = 0; i < w_4.Length; i++)
                            {
                                if (w_4[i].CellStatus % 200 == id)
                                {
                                    FillPlayerArea(id);
                                    filledPlayerList.Add(id);
                                }
                            }
                        }
                    }
                }
            }

            if (filledPlayerList.Count > 0)
            {
    
                GetScores();
                filledPlayerList.Clear();
            }
        }

        /// <summary>
        /// Works in two passes: first every cell touched by a dead id is reverted, then each dead
        /// unit returns to the pool and is either respawned or, for the player, sent to the menu.
        /// </summary>
        private void DeathListRemover()
        {
            foreach (int id in DeathList)
            {
                for (int i = 0; i < areaSize; i++)
                {
                    for (int j = 0; j < areaSize; j++)
                    {
                        GridCell current = gridCells[i][j];

                        // Any status whose remainder modulo 100 is the id matches, so 105, 205 and
                        // 305 all belong to unit 5. Such a cell becomes free when the dead unit
                        // owned it or nobody did, and otherwise becomes its owner's area.
                        if (current.CellStatus % 100 == id)
                        {
                            if (current.OwnerId == id || current.OwnerId == -1)
                            {
                                current.CellStatus = 500;
                            }
                            else
                            {
                                current.CellStatus = 100 + current.OwnerId;
                            }
                        }

                        else if (current.OwnerId == id)
                        {
                            // A cell owned by the dead unit but showing another status keeps that
                            // status and only loses its owner.
                            current.OwnerId = -1;
                        }

                        // Walks backwards so that RemoveAt does not skip the entry that slides
                        // into the freed index.
                        for (int k = current.statusActions.Count - 1; k >= 0; k--)
                        {
                            if (current.statusActions[k] % 100 == id)
                            {
                                current.statusActions.RemoveAt(k);
                            }
                        }
                    }
                }
            }

            // Kills
            for (int i = 0; i < DeathList.Count; i++)
            {
                // DeathList holds ids from 1 to 99; % 300 - 1 turns each into a slot index, so 5
                // gives slot 4.
                int a = DeathList[i] % 300 - 1;

                // units[a] keeps the destroyed component. Unity's == then reports the slot as
                // null, so GetEmptyPlayerIndex reuses it, and a repeated id in DeathList skips
                // this block.
                Unit t = units[a];
                if (t != null)
                {
                    UnitType temp = t.UnitType;
                    string name = t.UnitName;
                    t.transform.position = new Vector3(-100, -100, 0);
                    emptyUnits.Enqueue(t.transform);
                    DestroyImmediate(t.GetComponent<Unit>());
                    t = null;

                    // The type and name were read before the component was destroyed. An AI
                    // returns after 3 to 7 whole seconds, because the integer Random.Range
                    // excludes 8.
                    if (temp == UnitType.AI)
                    {
                        StartCoroutine(CreateNewBaseAfterDead(temp, name));
                    }
                    else
                    {
                        // playerId -1 marks that no player is alive; OpenMenuDelay opens the main
                        // menu after ZoomSpeed seconds.
                        Values.instance.playerId = -1;
                        camera.target = null;
                        camera.ZoomOut();

                        StartCoroutine(OpenMenuDelay());
                    }
                }
            }
        }

        IEnumerator OpenMenuDelay()
        {
            yield return new WaitForSeconds(Values.instance.ZoomSpeed);
            UIScreenController.instance.OpenMainMenu();
        }

        IEnumerator CreateNewBaseAfterDead(UnitType type, string name)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3, 8));
            // CreateNewBase's two-in-three random pick can still replace the saved name.
            CreateNewBase(name, type, Values.instance.BaseSize, Values.instance.BaseSize);
        }

        /// <summary>
        /// Visits every cell exactly once, ring by ring from the outside in. It walks the four
        /// sides of each ring of side i, touching each corner once, and the next ring starts one
        /// cell further in with a side two shorter. On a 4 by 4 grid the outer ring takes 4 + 3 + 3
        /// + 2 = 12 cells and the inner ring the last 4. Only cells with pending entries go to
        /// CheckCell, so this visiting order decides which collisions are settled first in a frame.
        /// </summary>
        private void CellChecker()
        {
            int k = 0;
            int l = 0;
            for (int i = gridCells.Length; i > 0; i -= 2)
            {
                for (int j = l; j <= (l + i - 1); j++)
                {
                    if (gridCells[k][j].statusActions.Count > 0)
                    {
                        CheckCell(k, j);
                    }
                }
                for (int j = k + 1; j <= (k + i - 1); j++)
                {
                    if (gridCells[j][(l + i - 1)].statusActions.Count > 0)
                    {
                        CheckCell(j, (l + i - 1));
                    }
                }

                for (int j = (l + i - 2); j >= l; j--)
                {
                    if (gridCells[(k + i - 1)][j].statusActions.Count > 0)
                    {
                        CheckCell((k + i - 1), j);
                    }
                }
        

                for (int j = (k + i - 2); j >= (k + 1); j--)
                {
                    if (gridCells[j][l].statusActions.Count > 0)
                    {
                        CheckCell(j, l);
                    }
                }

                k++;
                l++;
            }
        }

        /// <summary>
        /// Builds a fresh jagged grid of new cells, each knowing its own position. The border test
        /// reads areaSize rather than _size, so the two must match. Border cells get status -1 and
        /// the border color; every other cell is painted gray on the mesh.
        /// </summary>
        private GridCell[][] CreateNewGrid(int _size)
        {
            GridCell[][] cells = new GridCell[_size][];
            for (int i = 0; i < _size; i++)
            {
                cells[i] = new GridCell[_size];
                for (int j = 0; j < _size; j++)
                {
                    cells[i][j] = new GridCell();
                    cells[i][j].position = new GridPosition(i, j);

                    if (i == 0 || j == 0 || i == areaSize - 1 || j == areaSize - 1)
                    {
                        // Grid border color assign
                        cells[i][j].CellStatus = -1;
                        GridMeshManager.instance.ChangeGridColor(i, j, Values.instance.BorderColor, 0, Time.realtimeSinceStartup);
                    }
                    else
                    {
                        GridMeshManager.instance.ChangeGridColor(i, j, new Color32(100, 100, 100, 255), 3, Time.realtimeSinceStartup);
                    }
                }

            }

            return cells;
        }

        /// <summary>
        /// Settles one cell from its pending entries, taking the first case that applies: two or
        /// more 300-range entries, a 300 entry on the border, a 300 entry on a 200-range cell, a
        /// 300 entry on a free cell, then 200-range entries, then 100-range entries. 300-range
        /// entries are never removed here.
        /// </summary>
        private void CheckCell(int x, int y)
        {

            GridCell current = gridCells[x][y];

            int status = current.CellStatus;
            int size = current.statusActions.Count;

            list_100.Clear();
            list_200.Clear();
            list_300.Clear();

            // Yeni Statuslere Gore Liste 
            for (int i = 0; i < size; i++)
            {
                if (current.statusActions[i] >= 100 && current.statusActions[i] < 200) list_100.Add(current.statusActions[i]);
                else if (current.statusActions[i] >= 200 && current.statusActions[i] < 300) list_200.Add(current.statusActions[i]);
                else if (current.statusActions[i] >= 300 && current.statusActions[i] < 400) list_300.Add(current.statusActions[i]);
            }

            // Every unit with a 300 entry on this cell dies, and if the cell is some unit's
            // 200-range cell, that unit dies as well.
            if (list_300.Count > 1)
            {
                string temp = string.Empty;
                foreach (int a in list_300)
                {
                    DeathList.Insert(0, a % 300);
                    temp += "Player " + (a % 300) + " & ";
                }

                temp = temp.Substring(0, temp.Length - 1);

                if (status % 200 > 0 && status < 300 && status >= 200)
                {
                    DeathList.Insert(0, status % 200);

                    string temp4 = string.Empty;
                    foreach (int a in list_300)
                    {
                        temp4 += "PLAYER " + (a % 300);
                    }
                }
            }
            else if (status == -1 && list_300.Count > 0)
            {
                // A 300 entry on a border cell kills its unit.
                DeathList.Insert(0, list_300[0] % 300);
            }
            else if (status >= 200 && status < 300 && list_300.Count > 0)
            {
                // A unit's 300 entry on its own 200-range cell kills that unit. On another unit's
                // 200 cell that also has a pending 100 entry, the cell takes the 300 status and
                // one 100 entry is dropped. With no 100 entry, the 200 cell's unit dies and the
                // cell takes the 300 status: status 207 with 305 pending queues 7 and becomes 305.
                if (status % 200 == list_300[0] % 300)
                {
                    DeathList.Insert(0, status % 200);
                }
                else if (list_100.Count > 0)
                {
                    current.statusActions.Remove(list_100[0]);
                    current.CellStatus = list_300[0];
                    Debug.Log("burada öldü2");
                }
                else
                {
                    DeathList.Insert(0, status % 200);
                    current.CellStatus = list_300[0];
                }
            }
            else if (status == 500 && list_300.Count > 0)
            {
                // A free cell simply takes the first 300 entry; any other pending entries stay for
                // later passes.
                current.CellStatus = list_300[0];
            }

            else if (list_200.Count > 0)
            {
                // The first 200 entry takes over a free cell, another unit's area, or the same
                // unit's 300-range cell; on the unit's own area the cell reverts to 100 + OwnerId
                // instead. Either way only that one entry is removed, and when no case matches the
                // entries stay pending.
                if (status == 500 || (status >= 100 && status < 200 && status % 100 != list_200[0] % 200) || (status >= 300 && status < 400 && status % 300 == list_200[0] % 200))
                {
                    current.CellStatus = list_200[0];
                    current.statusActions.Remove(list_200[0]);
                }
                else if (status >= 100 && status < 200 && status % 100 == list_200[0] % 200)
                {
                    current.CellStatus = 100 + current.OwnerId;
                    current.statusActions.Remove(list_200[0]);
                }
            }

            else if (list_100.Count > 0)
            {
                // Picks the claimant with the largest SquaresClosedByPlayer. Ties keep the
                // earliest entry, because only a strictly larger count replaces it. With 105 and
                // 107 pending and counts of 40 and 12, the cell becomes 105.
                int id = -1;
                int maxSquares = -1;

                foreach (int a in list_100)
                {
                    int id_v = a % 100;

                    if (SquaresClosedByPlayer[id_v] > maxSquares)
                    {
                        maxSquares = SquaresClosedByPlayer[id_v];
                        id = id_v;
                    }
                }

                if (list_300.Count > 0)
                {
                    foreach (int a in list_300)
                    {
                        // A head on a cell just claimed by another unit is queued to die, by its
                        // id as on every other path.
                        if (a % 300 != id && id != -1)
                        {
                            DeathList.Insert(0, a % 300);
                        }
                    }
                }

                if (id != -1)
                {
                    current.CellStatus = 100 + id;
                }

                // Every 100 entry is removed, the losers' included, so a contested claim is
                // settled in one pass.
                foreach (int a in list_100)
                {
                    current.statusActions.Remove(a);
                }
            }
        }
  
        /// <summary>
        /// Claims everything a unit has enclosed. It builds a wall map over the bounding box of the
        /// unit's cells, runs FloodFill.Fill from a corner outside the shape, queues a 100 + id
        /// entry on every cell left false, and stores their count in SquaresClosedByPlayer.
        /// </summary>
        private void FillPlayerArea(int playerId)
        {
   

            // The box covers every cell whose status modulo 100 is the id, whatever its range.
            int min_x = Int32.MaxValue, max_x = Int32.MinValue, min_y = Int32.MaxValue, max_y = Int32.MinValue;
       
            for (int i = 0; i < areaSize; i++)
            {
                for (int j = 0; j < areaSize; j++)
                {

                    if (playerId == (gridCells[i][j].CellStatus % 100))
                    {

                        if (min_x > i)
                        {
                         
                            min_x = i;
                        }
                        if (max_x < i)
                        {
                            max_x = i;
                        }

                        if (min_y > j)
                        {
                            min_y = j;
                        }
                        if (max_y < j)
                        {
                            max_y = j;
                        }
                    }

                }
            }

            // One cell of margin on each side keeps mat[0][0] off the unit's cells. Cells spanning
            // x 10 to 14 and y 20 to 23 give a box from (9, 19) to (15, 24) and a 7 by 6 map.
            min_x--;
            min_y--;
            max_x++;
            max_y++;

            bool[][] mat = new bool[max_x - min_x + 1][];

            int length = mat.Length;
            for (int it = 0; it < length; it++)
            {
                mat[it] = new bool[max_y - min_y + 1];
            }

            int length2 = mat[0].Length;

            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < length2; j++)
                {

                    // The walls are the unit's own cells of any range.
                    if (playerId == (gridCells[min_x + i][min_y + j].CellStatus % 100))
                    {
   
                      
                        mat[i][j] = true;
                    }

                }
            }

            FloodFill.Fill(mat, 0, 0);

            // The unit's cells in the 200 to 499 ranges are set back to false so they are claimed
            // too; its 100-range cells stay true and are not queued again.
            for (int i = 0; i < length; i++)
            {
                int x = min_x + i;
                for (int j = 0; j < length2; j++)
                {
                    int y = min_y + j;

                    if (playerId == (gridCells[x][y].CellStatus % 100) && gridCells[x][y].CellStatus >= 200 && gridCells[x][y].CellStatus < 500)
                    {

                        mat[i][j] = false;
                    }
                }
            }

            // squareN counts every queued cell, former 200 and 300 cells included, and replaces
            // the unit's previous count.
            int squareN = 0;

            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < length2; j++)
                {
                    if (mat[i][j] == false)
                    {
                        gridCells[min_x + i][min_y + j].statusActions.Add(100 + playerId);
                        squareN++;
                    }
                }
            }

            SquaresClosedByPlayer[playerId] = squareN;
        }

        /// <summary>
        /// Paints every cell not yet colored according to its status: 500 in gray, the 100 range in
        /// colors[id], the 200 range in colors_var[id]. Cells with any other status are only marked
        /// as colored. ColorCameraView uses the same rule, limited to the view.
        /// </summary>
        private void ColorAll()
        {
            for (int x = 0; x < gridCells.Length; x++)
            {
                for (int y = 0; y < gridCells.Length; y++)
                {
                    int status = gridCells[x][y].CellStatus;
                    if (!gridCells[x][y].isColored)
                    {
                        if (status == 500)
                        {
                            GridMeshManager.instance.ChangeGridColor(x, y, new Color32(100, 100, 100, 255), 0, gridCells[x][y].timestamp);
                        }
                        else if (status >= 100 && status < 200)
                        {
                            GridMeshManager.instance.ChangeGridColor(x, y, Values.instance.colors[status % 100], 1, gridCells[x][y].timestamp);
                        }
                        else if (status >= 200 && status < 300)
                        {
                            GridMeshManager.instance.ChangeGridColor(x, y, Values.instance.colors_var[status % 200], 2, gridCells[x][y].timestamp);
                        }

                        gridCells[x][y].isColored = true;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the corners of the camera's view to grid indexes and widens them by 3 cells
        /// where the widened index still lies inside the border. It then paints only cells whose
        /// isColored flag is clear.
        /// </summary>
        private void ColorCameraView()
        {
            int startX;
            int startY;

            int offset = 3;

            GridMeshManager.instance.GetGridIndexes(camera.OrthographicBounds().min, out startX, out startY);
            // Each axis is widened separately, so a corner near the border may widen on one axis
            // only.
            if (IsCellInsideBorder(startX - offset, startY))
            {
                startX -= offset;
            }

            if (IsCellInsideBorder(startX, startY - offset))
            {
                startY -= offset;
            }

            GridPosition cameraMinPosition = new GridPosition(startX, startY);

            GridMeshManager.instance.GetGridIndexes(camera.OrthographicBounds().max, out startX, out startY);
            if (IsCellInsideBorder(startX + offset, startY))
            {
                startX += offset;
            }

            if (IsCellInsideBorder(startX, startY + offset))
            {
                startY += offset;
            }

            GridPosition cameraMaxPosition = new GridPosition(startX, startY);

            for (int x = cameraMinPosition.X; x <= cameraMaxPosition.X; x++)
            {
                for (int y = cameraMinPosition.Y; y <= cameraMaxPosition.Y; y++)
                {
                    int status = gridCells[x][y].CellStatus;
                    // Cells already marked as colored are skipped, so a cell is painted again only
                    // after its flag is cleared.
                    if (!gridCells[x][y].isColored)
                    {
                        if (status == 500)
                        {
                            GridMeshManager.instance.ChangeGridColor(x, y, new Color32(100, 100, 100, 255), 0, gridCells[x][y].timestamp);
                        }
                        else if (status >= 100 && status < 200)
                        {
                            GridMeshManager.instance.ChangeGridColor(x, y, Values.instance.colors[status % 100], 1, gridCells[x][y].timestamp);
                        }
                        else if (status >= 200 && status < 300)
                        {
                            GridMeshManager.instance.ChangeGridColor(x, y, Values.instance.colors_var[status % 200], 2, gridCells[x][y].timestamp);
                        }

                        gridCells[x][y].isColored = true;
                    }
                }
            }
        }

        /// <summary>
        /// Counts 100-range cells per unit and sends one ScoreInfo for each live slot to scoreUI,
        /// also returning the list. CellStatus / 100 == 1 keeps statuses 100 to 199, and status %
        /// 100 - 1 turns the id into a slot: 250 cells at 103 give ScoreInfo(3, name, 250).
        /// </summary>
        public List<ScoreInfo> GetScores()
        {
            List<ScoreInfo> scores = new List<ScoreInfo>();

            int[] temp = new int[units.Length];

            for (int i = 0; i < areaSize; i++)
            {
                for (int j = 0; j < areaSize; j++)
                {
                    if (gridCells[i][j].CellStatus / 100 == 1)
                    {
                        int a = gridCells[i][j].CellStatus % 100 - 1;
                        temp[a]++;
                    }
                }
            }

            for (int i = 0; i < temp.Length; i++)
            {
                if (units[i] != null)
                {
                    scores.Add(new ScoreInfo(i + 1, units[i].UnitName, temp[i]));
                }
            }

            scoreUI.UpdateScoreList(scores);
            return scores;
        }

        /// <summary>
        /// Returns up to four edge neighbours that lie inside the border; cells beside the border
        /// get fewer, and border cells are never returned.
        /// </summary>
        private GridCell[] Get4wayOfCell(GridCell cell)
        {
            List<GridCell> list = new List<GridCell>();
            GridPosition[] dir = {
                                     new GridPosition(1,0),
                                     new GridPosition(0,1),
                                     new GridPosition(-1,0),
                                     new GridPosition(0,-1)
                                 };

            GridPosition x = cell.position;


            for (int i = 0; i < dir.Length; i++)
            {
                x = cell.position + dir[i];

                if (IsCellInsideBorder(x.X, x.Y))
                {
                    list.Add(gridCells[x.X][x.Y]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Works like Get4wayOfCell with the diagonals added, giving up to eight neighbours inside
        /// the border.
        /// </summary>
        private GridCell[] Get8wayOfCell(GridCell cell)
        {
            List<GridCell> list = new List<GridCell>();
            GridPosition[] dir = {
                                     new GridPosition(1,0),
                                     new GridPosition(1,1),
                                     new GridPosition(0,1),
                                     new GridPosition(-1,1),
                                     new GridPosition(-1,0),
                                     new GridPosition(-1,-1),
                                     new GridPosition(0,-1),
                                     new GridPosition(1,-1)
                                 };

            GridPosition x = cell.position;
            

            for (int i = 0; i < dir.Length; i++)
            {
                x = cell.position + dir[i];

                if (IsCellInsideBorder(x.X, x.Y))
                {
                    list.Add(gridCells[x.X][x.Y]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// True for indexes 1 through areaSize - 2, so the -1 border ring and anything outside the
        /// grid are excluded.
        /// </summary>
        private bool IsCellInsideBorder(int x, int y)
        {
            return x >= 1 && y >= 1 && x < areaSize - 1 && y < areaSize - 1;
        }
    }
}
