/*
 * Starts the level server in this process and drives the game's editor mode against it with host
 * commands. The server runs on a background thread, launched once for the whole class by the
 * static field initializer. Each test points Host.Server at that server before starting GameScene,
 * so saves and version lookups reach it. The tests check that saving adds versions, that Rollback
 * and Next move between them, that a won level offers to save, and that Update Levels writes one
 * file per level.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 14: editor mode against the level server stand-in, run in this process on a free loopback
/// port and seeded from the level files.
/// </summary>
public class EditorModeTests
{
    /// <summary>
    /// Evaluated once, when the class is first used, so every test here shares the same server and
    /// port.
    /// </summary>
    private static readonly string Url = StartServer();

    private static string StartServer()
    {
        var port = RestClientTests.FreePort();
        // Program.Main gets the port and the level folder as its two arguments. IsBackground keeps
        // this thread from holding the test process open once the tests end.
        new Thread(() => Program.Main(new[] { port.ToString(), Path.Combine(TestGame.Root, "src/RubesLab/Resources/Levels") })) { IsBackground = true }.Start();
        // Polls every 20 ms until a TCP connect to the port succeeds, which shows the server is
        // accepting. The client is disposed at once, since it only probes the port.
        while (true)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Dispose();
                return "http://127.0.0.1:" + port;
            }
            catch (SocketException)
            {
                Thread.Sleep(20);
            }
        }
    }

    private static void StartEditor(int level)
    {
        // Set ahead of TestGame.Start, so the scene started next talks to the in-process server.
        Host.Server = Url;
        TestGame.Start("GameScene", level, true);
        Host.Execute("click ButtonOk");
    }

    [Fact]
    public void SaveAddsVersionAndRollbackLoadsTheOldLayout()
    {
        StartEditor(1);
        // A level with no saved versions reads "0 of 0" and offers no Rollback button.
        Assert.Contains("editor: version 0 of 0  timer input 60  buttons [ButtonSave ButtonUpdateLevels]", TestGame.Screen());
        // In edit mode the toolbox holds one item per level-object prefab, in the same order as
        // Prefabs.LevelObjects.
        Assert.Equal(Prefabs.LevelObjects.Select(o => o.ToolboxPrefab), GameManager.Instance.ScrollViewGrid.GetComponentsInChildren<ToolBoxItemContainer>().Select(c => c.ToolBoxItem.ItemPerfab));

        Host.Execute("drag ball 0 0");
        Host.Execute("type TimerInput 90");
        Host.Execute("click ButtonSave");
        // Saving a moved ball and a timer of 90 creates version 1 of 1, and Rollback appears.
        Assert.Contains("editor: version 1 of 1  timer input 90  buttons [ButtonSave ButtonRollback ButtonUpdateLevels]", TestGame.Screen());

        Host.Execute("click ButtonRollback");
        // Rollback shows version 0: timer 60 and the ball back at (-6, 3) from the level file, not
        // the dragged (0, 0). Next now replaces Rollback.
        Assert.Contains("editor: version 0 of 1  timer input 60  buttons [ButtonSave ButtonNext ButtonUpdateLevels]", TestGame.Screen());
        Assert.Equal(new Vector3(-6f, 3f, 0f), Host.Find("ball").transform.position);

        // Next returns to the saved version, with timer 90 and the ball at x 0.
        Host.Execute("click ButtonNext");
        Assert.Contains("editor: version 1 of 1  timer input 90", TestGame.Screen());
        Assert.Equal(0f, Host.Find("ball").transform.position.x, 2);
    }

    [Fact]
    public void FinishedLevelAsksToSaveAndUpdateLevelsWritesTheFiles()
    {
        StartEditor(2);
        Host.Execute("click ButtonPlay");
        Host.Execute("contact ball goal");
        Host.Execute("wait 2");
        // When an editor-mode level is won, a save prompt comes first instead of the success
        // dialog.
        Assert.Contains("dialog CommonDialog: Message=\"Would you like save level?\" Action=\"YES\"", TestGame.Screen());
        // ButtonAction answers YES. After it, the success dialog shows and the level has a saved
        // version 1 of 1.
        Host.Execute("click ButtonAction");
        Host.Execute("wait 2");
        var screen = TestGame.Screen();
        Assert.Contains("dialog MissionSucceedDialog", screen);
        Assert.Contains("editor: version 1 of 1", screen);

        // dataPath is moved under the test data folder, so Update Levels writes there rather than
        // into the source tree.
        Application.dataPath = Path.Combine(TestGame.DataDir, "Assets");
        var levels = Directory.CreateDirectory(Path.Combine(Application.dataPath, "RubesLab/Resources/Levels"));
        Host.Execute("click ButtonUpdateLevels");
        Assert.Equal(new[] { "L1.txt", "L2.txt", "L3.txt" }, levels.GetFiles().Select(f => f.Name).OrderBy(n => n));
        // The written L2 file lists one cart object per level-object prefab.
        Assert.Equal(Prefabs.LevelObjects.Count, JsonUtility.FromJson<LevelData>(File.ReadAllText(Path.Combine(levels.FullName, "L2.txt"))).CartObjects.Count);
    }
}
