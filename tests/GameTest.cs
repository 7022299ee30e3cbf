using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, a fresh data folder and the scenes that example/ builds, and drives the
/// game through the host's typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    private readonly string _data = Path.Combine(Path.GetTempPath(), "platformgame-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = _data;
        Start();
    }

    /// <summary>
    /// Starts the game as the host does, on the same data folder (so a second call is a restart).
    /// </summary>
    protected void Start(bool testDevice = false)
    {
        Engine.Reset();
        ManagerAds.OnVideoClose = null;
        ManagerAds.OnFullClose = null;
        ManagerAds.OnLoadingSceneChangeValue = null;
        Engine.Output = Log.Add;
        Host.Start(testDevice);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Command(command);
        }
    }

    /// <summary>
    /// Opens a level from the level page and waits until the player stands at its start.
    /// </summary>
    protected Player Play(int level)
    {
        Run("tap Play", "tap level " + level, "wait 3");
        return Player.Instance;
    }

    protected bool Logged(string text)
    {
        return Log.Any(l => l.Contains(text));
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Engine.Output = Console.WriteLine;
        if (Directory.Exists(_data))
        {
            Directory.Delete(_data, true);
        }
    }
}
