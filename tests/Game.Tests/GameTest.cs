// Test base: each test gets its own HOME (so its own save folder) and boots the game through the host's scene builders.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Home;
    readonly TextWriter original = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Home);
        Environment.SetEnvironmentVariable("HOME", Home);
        Console.SetOut(Output);
        Host.Reset();
    }

    protected void Boot(params string[] args) { Host.Boot(args); }

    // Runs typed commands as the player would and returns what they printed.
    protected string Run(params string[] commands)
    {
        var start = Output.GetStringBuilder().Length;
        foreach (var c in commands) Host.Exec(c);
        return Output.ToString().Substring(start);
    }

    protected string SaveFolder { get { return Main.main.SaveFolder; } }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(original);
        try { Directory.Delete(Home, true); } catch (IOException) { }
    }
}
