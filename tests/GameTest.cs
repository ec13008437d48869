using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, with the example's scenes registered and the save in a
/// folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        Scenes.Register();
        Application.persistentDataPath = DataDir;
        new SaveLoad_Manager().ClearData();
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
        EngineHost.Reset();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }

    protected static void Wait(float seconds) { EngineHost.Run(seconds); }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Step();
        EngineHost.Step();
    }

    protected static string Active { get { return SceneManager.GetActiveScene().name; } }

    protected static T Find<T>() where T : Component { return (T)EngineHost.FindAll(typeof(T)).FirstOrDefault(); }

    protected static Player_Controller Player { get { return PlayerManager.Instance.ActivePlayer; } }

    protected static void Hold(KeyCode key, float seconds)
    {
        EngineHost.PressKey(key);
        Wait(seconds);
        EngineHost.ReleaseKey(key);
    }

    protected static void Tap(KeyCode key) { Hold(key, 1 / 60f); }

    /// <summary>Boots the first scene, opens the level and plays its intro, then starts the run.</summary>
    protected static void StartLevel(int level = 1, bool run = true)
    {
        Load(Scenes.First);
        Load("lv_" + level);
        Wait(4.2f);
        if (run)
        {
            Tap(KeyCode.RightArrow);
            Wait(0.1f);
        }
    }

    /// <summary>The game's own intro with the player standing still on the ground.</summary>
    protected static void Settle() { Wait(0.3f); }
}
