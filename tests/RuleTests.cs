// The rules the jobs rest on: GridManager's cell settling and clearing, the area fill, the flood
// fill, the rank list, the cells' colours and the opponents' sight and bounds, through the scene
// as example/ builds it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MimeMex;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>The scene with its units standing still and an empty field inside the border.</summary>
    void StartOnEmptyField()
    {
        Start();
        Run("wait 0.1");
        foreach (Unit unit in All<Unit>()) unit.enabled = false;
        foreach (GridCell cell in Cells.SelectMany(r => r))
        {
            // Border cells (-1) are kept and every other cell is reset to 500; clearing
            // statusActions drops anything queued before the test writes its own.
            if (cell.CellStatus != -1) cell.CellStatus = 500;
            cell.statusActions.Clear();
        }
    }

    /// <summary>
    /// Cells is indexed [x][y], so Cell(20, 11) is column 20, row 11.
    /// </summary>
    static GridCell Cell(int x, int y) { return Cells[x][y]; }

    static void Pending(int x, int y, params int[] actions) { Cell(x, y).statusActions.AddRange(actions); }

    [Fact]
    public void Heads_die_on_each_other_on_own_trail_on_the_border_and_cut_trails()
    {
        StartOnEmptyField();
        // Units 1 to 6 each get one land cell in column 20, rows 11 to 16, so CellsOf can show
        // which units were removed.
        for (int id = 1; id <= 6; id++) Cell(20, 10 + id).CellStatus = 100 + id;
        // Heads of units 1 and 2 are queued on the same cell.
        Pending(50, 50, 301, 302);
        // Unit 3's head is queued onto its own trail, and unit 4's head onto the border cell (0,
        // 50).
        Cell(60, 60).CellStatus = 203;
        Pending(60, 60, 303);
        Pending(0, 50, 304);
        // Unit 6's head is queued onto unit 5's trail; unit 5 is expected to be removed and unit 6
        // to survive with 306 on that cell.
        Cell(70, 70).CellStatus = 205;
        Pending(70, 70, 306);
        // The wait lets the queued statuses be settled before the asserts.
        Run("wait 0.02");
        foreach (int dead in new[] { 1, 2, 3, 4, 5 }) Assert.Equal(0, CellsOf(dead));
        Assert.Equal(306, Cell(70, 70).CellStatus);
        Assert.Equal(106, Cell(20, 16).CellStatus);
        Assert.Equal(-1, Cell(0, 50).CellStatus);
        // After the removals the test expects three opponents left in the scene.
        Assert.Equal(3, All<AI>().Length);
    }

    [Fact]
    public void A_dead_unit_leaves_no_cell_and_gives_crossed_land_back()
    {
        StartOnEmptyField();
        Cell(30, 30).CellStatus = 108;
        Cell(30, 31).CellStatus = 108;
        // Unit 8's head and a 107 are both queued on unit 8's own land; afterwards unit 8 holds no
        // cell and that cell reads 107.
        Pending(30, 30, 308, 107);
        Cell(40, 40).CellStatus = 107;
        // Unit 6's trail is drawn over unit 7's land at (40, 40); once unit 6 is put on DeathList,
        // the cell is expected to read 107 again.
        Pending(40, 40, 206);
        Run("wait 0.02");
        Assert.Equal(0, CellsOf(8));
        Assert.Equal(107, Cell(30, 30).CellStatus);
        Assert.Equal(206, Cell(40, 40).CellStatus);
        GridManager.instance.DeathList.Add(6);
        Run("wait 0.02");
        Assert.Equal(107, Cell(40, 40).CellStatus);
    }

    [Fact]
    public void A_trail_back_on_own_land_claims_exactly_the_enclosed_cells()
    {
        StartOnEmptyField();
        // (13, 13) is the one cell inside the loop made by the 3×3 block and the seven trail
        // cells, so it is the only cell claimed beyond them.
        HashSet<(int, int)> expected = new HashSet<(int, int)> { (13, 13) };
        for (int x = 10; x <= 12; x++)
            for (int y = 10; y <= 12; y++)
            {
                Cell(x, y).CellStatus = 101;
                expected.Add((x, y));
            }
        foreach ((int x, int y) in new[] { (13, 12), (14, 12), (14, 13), (14, 14), (13, 14), (12, 14), (12, 13) })
        {
            Cell(x, y).CellStatus = 201;
            expected.Add((x, y));
        }
        // A head status 301 is handed to the first unit at (12, 12), a cell of its own land, which
        // closes the trail loop.
        All<Unit>()[0].RemovePreviousStatus(new GridPosition(12, 12), 301);
        Run("wait 0.02");
        // The comparison is by set, so any extra 101 cell outside the expected ones fails the
        // test.
        HashSet<(int, int)> land = new HashSet<(int, int)>(Cells.SelectMany(r => r).Where(c => c.CellStatus == 101).Select(c => (c.position.X, c.position.Y)));
        Assert.Equal(expected, land);
    }

    [Fact]
    public void FloodFill_fills_the_outside_of_a_ring_and_not_its_inside()
    {
        // The grid is indexed [y][x]; true cells form a 3×3 ring whose centre (2, 2) stays false,
        // and Fill is expected to turn every false cell reachable from (0, 0) true.
        bool[][] ring = Enumerable.Range(0, 5).Select(y => Enumerable.Range(0, 5).Select(x => x >= 1 && x <= 3 && y >= 1 && y <= 3 && !(x == 2 && y == 2)).ToArray()).ToArray();
        FloodFill.Fill(ring, 0, 0);
        for (int y = 0; y < 5; y++)
            for (int x = 0; x < 5; x++)
                Assert.Equal(!(x == 2 && y == 2), ring[y][x]);

        // Blocked under the first span and open just past its end: only diagonal, not filled.
        bool[][] notch = { new[] { false, false, true, false }, new[] { true, true, false, false } };
        // Filling from (0, 0) reaches (0, 0) and (1, 0), while (2, 1) touches (1, 0) only by a
        // corner, so the three cells past the notch stay false.
        FloodFill.Fill(notch, 0, 0);
        Assert.False(notch[1][2] || notch[1][3] || notch[0][3]);
    }

    [Fact]
    public void The_rank_list_is_ordered_by_score_and_finds_the_player_past_its_rows()
    {
        Start();
        ScoreUIController score = All<ScoreUIController>()[0];
        // Sorted by score: U3 70, U5 60, U1 50, U6 40, U4 30, U7 20, U2 10; the five ranks rows
        // show the first five, and player 7 is sixth.
        int[] scores = { 50, 10, 70, 30, 60, 40, 20 };
        List<ScoreInfo> list = Enumerable.Range(1, 7).Select(id => new ScoreInfo(id, "U" + id, scores[id - 1])).ToList();
        Values.instance.playerId = 7;
        score.UpdateScoreList(list);
        Assert.Equal(new[] { "U3", "U5", "U1", "U6", "U4" }, score.ranks.Select(r => r.nameText.text));
        Assert.Equal("6", score.playerRank.text);
        Assert.Equal("20", score.capturedBlocksText.text);
        // Id 9 is not in the list, so rank and count both read 0.
        Values.instance.playerId = 9;
        score.UpdateScoreList(list);
        Assert.Equal("0", score.playerRank.text);
        Assert.Equal("0", score.capturedBlocksText.text);
    }

    [Fact]
    public void A_trail_drawn_while_its_cell_fades_keeps_the_trail_colour()
    {
        StartOnEmptyField();
        Run("wait 0.02");
        Cell(50, 50).CellStatus = 201;
        Run("wait 1");
        // Both colours are cast to Color32 so the comparison is made on byte channels.
        Assert.Equal((Color32)Values.instance.colors_var[1], (Color32)GridMeshManager.instance.GetGridColor(50, 50));
    }

    [Fact]
    public void Opponents_see_a_player_trail_on_every_cell_within_their_range()
    {
        StartOnEmptyField();
        AI ai = All<AI>()[0];
        // gridPosition is a private field of Unit, set by reflection to put the opponent at (50,
        // 50).
        typeof(Unit).GetField("gridPosition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ai, new GridPosition(50, 50));
        MethodInfo checkAround = typeof(AI).GetMethod("CheckAround", BindingFlags.NonPublic | BindingFlags.Instance);
        Values.instance.playerId = 9;
        for (int x = 47; x <= 53; x++)
            for (int y = 47; y <= 53; y++)
            {
                if (x == 50 && y == 50) continue;
                Cell(x, y).CellStatus = 209;
                // CheckAround's parameter is filled through the argument array, so found[0] holds
                // the cell it reports.
                object[] found = { null };
                Assert.True((bool)checkAround.Invoke(ai, found), x + ", " + y);
                Assert.Equal(new GridPosition(x, y), found[0]);
                // Each trail cell is reset before the next, so CheckAround only ever sees one; the
                // loop covers the 7×7 square around (50, 50), three cells each way.
                Cell(x, y).CellStatus = 500;
            }
    }

    [Fact]
    public void Opponents_aiming_at_the_border_keep_to_the_fields_inner_cells()
    {
        Start();
        Run("wait 0.1");
        // Every opponent aims at column 0 on its current row, which is a border column.
        foreach (AI ai in All<AI>()) ai.targetPosition = new GridPosition(0, CellOf(ai).Y);
        int last = Values.instance.AreaSize - 2;
        List<GridPosition> heads = new List<GridPosition>();
        // Only statuses of 300 and up are recorded as head positions.
        Unit.UnitStatusChangeEvent onStatus = (position, status) => { if (status >= 300) heads.Add(position); };
        Unit.OnStatusChanged += onStatus;
        Run("wait 15");
        Unit.OnStatusChanged -= onStatus;
        // At least one head must reach column 1, so the bounds check below covers opponents that
        // really got to the edge.
        Assert.Contains(heads, p => p.X == 1);
        Assert.All(heads, p => Assert.True(p.X >= 1 && p.Y >= 1 && p.X <= last && p.Y <= last, p.ToString()));
    }
}
