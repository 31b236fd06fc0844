using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and builds its scene the way a scene file loads, mostly
/// the example's scenes with a few objects added, then runs frames.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string P = Scenes.Prefix;

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.LogToConsole = false;
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>The showroom menu (scene 0), plus what the test adds while the scene is built.</summary>
    protected static void Menu(Action extra = null)
    {
        EngineHost.BuildScene(0, "MainMenu", () => { Scenes.BuildMenu(); if (extra != null) extra(); });
    }

    /// <summary>The arena (scene 2) with level 1 chosen, plus what the test adds; prefs are set first.</summary>
    protected static void Arena(Action extra = null)
    {
        PlayerPrefs.SetString(P + "SelectedLevelGameObjectName", "Level 1");
        PlayerPrefs.SetString(P + "SceneIndex", "Level 1");
        EngineHost.BuildScene(2, "GameSceneSP", () => { Scenes.BuildArena(); if (extra != null) extra(); });
    }

    protected static void Run(float seconds) { EngineHost.Run(seconds); }

    protected static void NoScriptErrors() { Assert.Empty(EngineHost.Exceptions); }
}
