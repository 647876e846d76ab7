// Test base: launches the game through the example's host on a fresh save file, one test at a time,
// captures what it prints and fails on any exception the engine caught.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PREFS_FILE", Prefs);
        UnityEngine.Purchasing.UnityPurchasing.Paid = false;
        UnityEngine.Purchasing.UnityPurchasing.receipts.Clear();
        Console.SetOut(output);
        Host.Launch();
    }

    protected string Output => output.ToString();

    /// <summary>What the commands printed.</summary>
    protected string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands) Host.Run(c);
        return Output.Substring(start);
    }

    protected void Relaunch()
    {
        Assert.Equal(0, Engine.Exceptions);
        Host.Launch();
    }

    protected static string Text(string field) =>
        Engine.Objects.First(g => g.name == field).GetComponent<UnityEngine.UI.Text>().text;

    protected static bool Active(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);

    protected static StageManager Stage => StageManager.Instance;

    /// <summary>A block with a same-type neighbour.</summary>
    protected static Block GroupBlock() => Stage.currentSpawnedBlock.First(b => !b.lastCheck());

    protected void Tap(Block b) => Run($"tap {b.myX} {b.myY}");

    protected void StartStage() => Run("wait 3", "press start", "wait 4");

    /// <summary>Pops groups until no group of two is left.</summary>
    protected void PopAll()
    {
        while (Stage.currentSpawnedBlock.Any(b => !b.lastCheck()))
        {
            while (Stage.MovingCount > 0) Run("wait 0.5");
            Block b = GroupBlock();
            Tap(b);
            Tap(b);
            Run("wait 0.5");
        }
    }

    /// <summary>Pops all, makes one side far stronger, then runs the fight until the result panel shows.</summary>
    protected void FinishStage(bool win)
    {
        PopAll();
        foreach (Monster m in win ? Stage.currentSpawnedMyMonster : Stage.currentSpawnedEnemyMonster) m.myHP = m.myDamage = 100000;
        for (int i = 0; i < 120 && !UIManager.Instance.Panels[2].CurrentEnable; i++) Run("wait 1");
        Run("wait 2");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
        Environment.SetEnvironmentVariable("WWW_HOSTS", null);
        Assert.Equal(0, Engine.Exceptions);
    }
}
