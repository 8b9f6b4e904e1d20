using System.IO;
using System.Reflection;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh player folder: engine, services and progress are new.
/// </summary>
public static class TestGame
{
    public static readonly string Root = FindRoot();

    public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    /// <summary>
    /// A new engine and player folder; the services the start registers are dropped too.
    /// </summary>
    public static void Fresh()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
        Host.Setup(Path.Combine(Root, "src"), DataDir);
        DropServices();
        GameManager.IsEditorMode = false;
        LevelBuilder.IsReload = false;
        Time.timeScale = 1f;
        GameAnalytics.Events.Clear();
        Facebook.Unity.FB.TestReset();
    }

    /// <summary>
    /// Loads a scene through the host's builder (in editor mode if asked) and runs half a second of frames.
    /// </summary>
    public static void Start(string scene, int level = 1, bool editor = false)
    {
        Fresh();
        GameManager.IsEditorMode = editor;
        ScenesManager.CurrentLevel = level;
        ScenesManager.CurrentLevelVersion = -1;
        EngineHost.LoadScene(scene);
        StorageManager.Levels.Load();
        StorageManager.Audio.Load();
        Host.Run(0.5f);
    }

    /// <summary>
    /// The game started again on the same player folder.
    /// </summary>
    public static void Restart(string scene = "MainScene")
    {
        EngineHost.Reset();
        Host.Setup(Path.Combine(Root, "src"), DataDir);
        DropServices();
        EngineHost.LoadScene(scene);
        Host.Run(0.5f);
    }

    private static void DropServices()
    {
        ((Locator)typeof(ServiceLocator).GetField("_locator", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Reset();
    }

    public static T Service<T>() where T : IService
    {
        return ServiceLocator.Get<T>();
    }

    public static string Screen()
    {
        return Host.Dump();
    }
}
