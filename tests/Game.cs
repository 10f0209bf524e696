using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh Level with PlayerPrefs in a file of its own, driven by typed input lines.</summary>
public class Game
{
    public readonly string prefs;
    public readonly Level level;

    public Game(string prefs = null)
    {
        this.prefs = prefs ?? Path.Combine(Path.GetTempPath(), "timeloop-test-prefs.txt");
        if (prefs == null) File.Delete(this.prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", this.prefs);
        level = new Level();
    }

    public Player player => level.player;

    public string Step(string line) => level.Step(line);

    /// <summary>Holds Space past the start menu, then lets it go.</summary>
    public Game Started()
    {
        Step("2");
        Step("Space");
        Step("1");
        return this;
    }

    public static int Frames(float seconds) => (int)Math.Ceiling(seconds / Engine.step) + 1;
}
