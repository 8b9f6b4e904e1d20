/*
 * Plays levels through the host's GameScene and checks the game's state after each step. The steps
 * are host command strings (click, drag, contact, leave, key) plus Host.Run to advance time. Each
 * test starts a fresh scene with TestGame.Start and a level number, and relies on the objects in
 * levels 1 to 3: ball, goal, bonus, file, magnet and hint1. Results are read from GameManager,
 * StorageManager, the services, the dialogs found in the scene, and the text TestGame.Screen
 * renders.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1, 2, 4, 6, 7, 9 and 10: a level played through the host's GameScene.
/// </summary>
public class GameSceneTests
{
    /// <summary>
    /// First throws when no placed object has the id, so a missing object fails the test right
    /// here.
    /// </summary>
    private static BaseObject Placed(string id)
    {
        return Object.FindObjectsOfType<BaseObject>().First(o => o.ObjectID == id);
    }

    [Fact]
    public void StartLevelBuildsFieldToolboxTimerAndMissionDialog()
    {
        TestGame.Start("GameScene", 1);

        // Level 1 holds exactly these three objects; sorting makes the check independent of scene
        // order.
        Assert.Equal(new[] { "ball", "bonus", "goal" }, Object.FindObjectsOfType<BaseObject>().Select(o => o.ObjectID).OrderBy(i => i));
        Assert.Contains("toolbox: TrampolineToolbox(Clone) x1", TestGame.Screen());
        var info = Object.FindObjectOfType<MissionInfoDialog>();
        Assert.Contains("Get the ball", info.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(new[] { "ButtonOk" }, info.GetComponentsInChildren<HostButton>().Select(b => b.name));
        // Starting a level records one analytics start event.
        Assert.Equal(new[] { "Start:Level 1" }, GameAnalytics.Events);

        Host.Execute("click ButtonOk");
        Host.Run(3f);
        // Level 1's 60-second timer reads 57 after 3 seconds of Host.Run.
        Assert.Equal("57", GameManager.Instance.TimerLabel.text);
    }

    [Fact]
    public void PlaceSelectDeleteAndForbiddenOverlap()
    {
        TestGame.Start("GameScene", 2);
        Host.Execute("click ButtonOk");
        Host.Execute("drag TrampolineToolbox(Clone) -3 -3");
        var placed = Object.FindObjectsOfType<TrampolineObject>().Single();
        Assert.Equal(-3f, placed.transform.position.x, 2);
        // Level 2 offers two trampolines: placing one leaves x1, and deleting it gives x2 again.
        Assert.Contains("TrampolineToolbox(Clone) x1", TestGame.Screen());
        // A newly placed object is selected, so its four controls are shown.
        Assert.Contains("controls: ControlTurn ControlRotate ControlDelete ControlMove", TestGame.Screen());

        Host.Execute("click ControlDelete");
        Assert.Empty(Object.FindObjectsOfType<TrampolineObject>());
        Assert.Contains("TrampolineToolbox(Clone) x2", TestGame.Screen());

        Host.Execute("drag TrampolineToolbox(Clone) -3 0");
        var overlapping = Object.FindObjectsOfType<TrampolineObject>().Single();
        // true reports the new trampoline as touching the magnet, which marks its position
        // forbidden.
        Host.Contact(overlapping.gameObject, Placed("magnet").gameObject, true);
        Assert.True(overlapping.ForbiddenPosition);
        Host.Execute("click ButtonPlay");
        Assert.False(GameManager.IsGameStarted);
        // Play is refused while a position is forbidden, and the offending object becomes the
        // selected one.
        Assert.Same(overlapping, Object.FindObjectOfType<FeedbackControl>().ActiveObject);
        // Ending the contact clears the overlap, so the second Play starts the game.
        Host.Execute("leave " + overlapping.ObjectID + " magnet");
        Host.Execute("click ButtonPlay");
        Assert.True(GameManager.IsGameStarted);
    }

    [Fact]
    public void StopRebuildsTheFieldAsItWasAtPlay()
    {
        TestGame.Start("GameScene", 1);
        Host.Execute("click ButtonOk");
        Host.Execute("drag TrampolineToolbox(Clone) -3 -3");
        var id = Object.FindObjectsOfType<TrampolineObject>().Single().ObjectID;

        Host.Execute("click ButtonPlay");
        Assert.True(GameManager.IsGameStarted);
        Placed("ball").transform.position = new Vector3(4f, -4f, 0f);
        // Stop rebuilds the field as it stood at Play. The ball moved to (4, -4) during play goes
        // back to x -6, and the trampoline placed before Play stays at x -3.
        Host.Execute("click ButtonStop");

        Assert.False(GameManager.IsGameStarted);
        Assert.Equal(-6f, Placed("ball").transform.position.x, 2);
        Assert.Equal(-3f, Placed(id).transform.position.x, 2);
    }

    [Fact]
    public void WinShowsStarsSavesProgressAndNextLevelLoads()
    {
        TestGame.Start("GameScene", 1);
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonPlay");
        Host.Execute("contact ball bonus");
        Host.Execute("contact ball goal");
        // The success dialog appears only after a delay, so time is run before it is looked up.
        Host.Run(1.5f);

        var dialog = Object.FindObjectOfType<MissionSucceedDialog>();
        Assert.NotNull(dialog);
        Assert.True(int.Parse(TextOf(dialog, "Score")) > 0);
        var level = StorageManager.Levels.Items[0];
        Assert.Equal(LevelStateEnum.Completed, level.State);
        // The dialog shows one text named Star... per star the level earned.
        Assert.Equal(level.StarsCount, dialog.GetComponentsInChildren<UnityEngine.UI.Text>().Count(t => t.name.StartsWith("Star")));
        // Winning level 1 marks it Completed and makes level 2 Current; 2 gems are awarded.
        Assert.Equal(LevelStateEnum.Current, StorageManager.Levels.Items[1].State);
        Assert.Equal(2, TestGame.Service<IGameInfoServices>().Gems);
        Assert.Contains("Complete:Level 1", GameAnalytics.Events);

        Host.Execute("click ButtonNextLevel");
        Assert.Equal(2, ScenesManager.CurrentLevel);
        // Energy reads 4 on level 2, one below the 5 that MenuTests shows once a level has
        // started. The level-2-only object "file" proves the new layout loaded.
        Assert.Equal(4, TestGame.Service<ILifeService>().GetCurrentEnergy());
        Assert.NotNull(Object.FindObjectsOfType<BaseObject>().FirstOrDefault(o => o.ObjectID == "file"));
    }

    [Fact]
    public void ALevelWithoutBonusesRatesTheTimeLeft()
    {
        TestGame.Start("GameScene", 3);
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonPlay");
        Host.Run(70f);
        Host.Execute("contact ball goal");
        Host.Run(1.5f);
        // Level 3 has no bonuses, so stars come from the time left; reaching the goal after 70
        // seconds earns 1.
        Assert.Equal(1, StorageManager.Levels.Items[2].StarsCount);
    }

    [Fact]
    public void LoseByFileOrTimeThenTryAgainOrNoLives()
    {
        TestGame.Start("GameScene", 2);
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonPlay");
        Host.Execute("contact ball file");
        Host.Run(1.5f);
        // Touching the file object fails the level with the FailText1 message.
        Assert.Equal("FailText1", FailKey(Object.FindObjectOfType<MissionFailedDialog>()));
        Assert.Contains("Fail:Level 2", GameAnalytics.Events);
        Host.Execute("click ButtonTryAgain");
        Assert.Equal(4, TestGame.Service<ILifeService>().GetCurrentEnergy());
        Assert.NotNull(Object.FindObjectOfType<MissionInfoDialog>());

        Host.Execute("click ButtonOk");
        Host.Run(46f);
        // Running out the clock instead gives a different fail message.
        Assert.NotEqual("FailText1", FailKey(Object.FindObjectOfType<MissionFailedDialog>()));
        TestGame.Service<ILifeService>().SetCurrentEnergy(0);
        Host.Execute("click ButtonTryAgain");
        // With no energy left, Try Again opens a no-lives dialog instead of restarting.
        Assert.Contains("You have no lives", TestGame.Screen());
        Host.Execute("click ButtonAction");
        var tabs = Object.FindObjectOfType<StoreDialog>().GetComponentsInChildren<ImageHighlightScript>();
        // GetComponentsInChildren includes the tab's own Transform, so more than one means the tab
        // has a child. Only TabLives has one, which shows the store opened on the lives tab.
        Assert.Equal(new[] { "TabLives" }, tabs.Where(t => t.GetComponentsInChildren<Transform>().Length > 1).Select(t => t.name));
    }

    private static string TextOf(Component root, string name)
    {
        return root.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == name).text;
    }

    /// <summary>
    /// Turns the shown message back into its key by comparing it with the localized values of
    /// FailText1 to FailText6; First throws when none match.
    /// </summary>
    private static string FailKey(MissionFailedDialog dialog)
    {
        var text = TextOf(dialog, "Message");
        return Enumerable.Range(1, 6).Select(i => "FailText" + i)
            .First(k => SmartLocalization.LanguageManager.Instance.GetTextValue(k) == text);
    }

    [Fact]
    public void HintShowsHintObjectsOrOffersTheStore()
    {
        TestGame.Start("GameScene", 1);
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonHint");
        // With zero hints, the hint button offers the store instead.
        Assert.Contains("You have no hints", TestGame.Screen());
        Host.Execute("click ButtonAction");
        Assert.NotNull(Object.FindObjectOfType<StoreDialog>());

        // The scene is restarted so the store dialog from the first half is gone.
        TestGame.Start("GameScene", 1);
        Host.Execute("click ButtonOk");
        TestGame.Service<IGameInfoServices>().Hints = 2;
        Host.Execute("click ButtonHint");
        Assert.Contains(Object.FindObjectsOfType<BaseObject>(), o => o.ObjectID == "hint1");
        // With 2 hints, one hint places the hint1 object and leaves 1.
        Assert.Equal(1, TestGame.Service<IGameInfoServices>().Hints);
    }

    [Fact]
    public void EscapePausesWithMissionDialogAndClosesTheNewestDialog()
    {
        TestGame.Start("GameScene", 1);
        Host.Execute("click ButtonOk");
        // ButtonOk has closed the mission dialog, so Escape below opens it again in its pause
        // form.
        Assert.Null(Object.FindObjectOfType<MissionInfoDialog>());
        Host.Execute("key Escape");
        var info = Object.FindObjectOfType<MissionInfoDialog>();
        Assert.Equal(new[] { "ButtonContinue", "ButtonOptions", "ButtonSelectLevel" }, info.GetComponentsInChildren<HostButton>().Select(b => b.name));
        Assert.True(GameManager.Instance.IsPause);

        Host.Execute("click ButtonContinue");
        // Continue leaves the game paused until a second of Host.Run has passed.
        Assert.True(GameManager.Instance.IsPause);
        Host.Run(1f);
        Assert.False(GameManager.Instance.IsPause);

        Host.Execute("key Escape");
        Host.Execute("click ButtonOptions");
        Assert.NotNull(Object.FindObjectOfType<OptionsDialog>());
        Host.Execute("key Escape");
        // Escape closes only the newest dialog, here Options.
        Assert.Null(Object.FindObjectOfType<OptionsDialog>());
    }
}
