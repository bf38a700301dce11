// Runs the scene as example/ builds it, one test at a time (the engine's state is static), each
// with a data folder of its own, a fixed seed and the printed lines kept.
using System;
using System.IO;
using System.Linq;
using MimeMex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out, consoleErrors = Console.Error;
    readonly StringWriter errors = new StringWriter();
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
    protected readonly StringWriter log = new StringWriter();
    protected Session session;

    protected GameTest()
    {
        Application.persistentDataPath = folder;
        UnityEngine.Random.InitState(7);
        Console.SetOut(log);
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(consoleErrors);
        Engine.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Assert.True(errors.ToString() == "", "a script threw: " + errors);
    }

    /// <summary>A new run of the program, on the same saved data.</summary>
    protected void Start(bool debug = false)
    {
        session = new Session(debug);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) session.Run(line);
    }

    protected static T[] All<T>() where T : class
    {
        return Session.All<T>();
    }

    protected static GridCell[][] Cells { get { return GridManager.instance.GridCells; } }

    /// <summary>How many cells carry the unit's id: land, trail or head.</summary>
    protected static int CellsOf(int id)
    {
        return Cells.SelectMany(row => row).Count(c => c.CellStatus != -1 && c.CellStatus != 500 && c.CellStatus % 100 == id);
    }

    protected static int LandOf(int id)
    {
        return Cells.SelectMany(row => row).Count(c => c.CellStatus == 100 + id);
    }

    /// <summary>The cell under the unit's sprite.</summary>
    protected static GridPosition CellOf(Component unit)
    {
        Vector3 p = unit.transform.position;
        float size = Values.instance.GridSize;
        return new GridPosition((int)Math.Floor(p.y / size), (int)Math.Floor(p.x / size));
    }

    protected static Player ThePlayer { get { return All<Player>().Single(); } }

    protected static UIScreenType Shown
    {
        get { return All<UIScreen>().Single(s => s.isSelected).type; }
    }

    protected void PlayAs(string name)
    {
        Run("type " + name, "click Play", "wait 0.1");
    }
}
