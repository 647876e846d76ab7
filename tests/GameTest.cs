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

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
        Assert.Equal(0, Engine.Exceptions);
    }
}
