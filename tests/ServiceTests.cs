/*
 * Checks the services that the game start registers: energy with scheduled refills and unlimited
 * periods, the time-trigger scheduler, tips steps, the dialog stack, the shop and double time.
 * Each test starts a scene through TestGame and drives time with Host.Run. Where persistence
 * matters, a test restarts on the same player folder. Long waits are avoided by moving trigger
 * start times back, or by using periods short enough to sleep through.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 13 and the rules of the services the start registers.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// Time passes for the scheduled refills; the scheduler then checks them within a second.
    /// </summary>
    private static void Pass(double minutes)
    {
        foreach (var trigger in TestGame.Service<ISceduleService>().GetTriggers(TimeTriggerType.ENERGY))
        {
            // Moving StartTime back in ticks ages each refill trigger by that many minutes without
            // waiting.
            trigger.StartTime -= TimeSpan.FromMinutes(minutes).Ticks;
        }
        Host.Run(1.1f);
    }

    [Fact]
    public void EnergyIsTakenCappedRefilledAndUnlimitedForItsPeriod()
    {
        TestGame.Start("MainScene");
        var life = TestGame.Service<ILifeService>();
        // Energy starts full at 5, so taking 3 leaves 2.
        life.TakeEnergy(3);
        Assert.Equal(2, life.GetCurrentEnergy());
        // After 95 minutes all 3 missing units are back. AddEnergy cannot go past 5, and with
        // energy full no refill trigger remains.
        Pass(95);
        Assert.Equal(5, life.GetCurrentEnergy());
        life.AddEnergy(2);
        Assert.Equal(5, life.GetCurrentEnergy());
        Assert.Empty(TestGame.Service<ISceduleService>().GetTriggers(TimeTriggerType.ENERGY));

        // While energy is unlimited, taking 1 leaves 5. After the 500 ms period and one scheduler
        // run, the flag is off and a message is on screen.
        life.EnableUnlimitedEnergy(TimeSpan.FromMilliseconds(500));
        life.TakeEnergy(1);
        Assert.Equal(5, life.GetCurrentEnergy());
        Assert.True(life.IsUnlimitedEnergy);
        Thread.Sleep(500);
        Host.Run(1.1f);
        Assert.False(life.IsUnlimitedEnergy);
        Assert.Contains("Your unlimited lives have ended.", TestGame.Screen());
    }

    [Fact]
    public void RefillsComeOnceEachExtraEnergyStaysAndUnlimitedPeriodsAddUp()
    {
        TestGame.Start("MainScene");
        var life = TestGame.Service<ILifeService>();
        var sceduler = TestGame.Service<ISceduleService>();
        life.CheckNotifications();
        life.TakeEnergy(2);
        // Taking 2 from 5 and passing 35 minutes refills one unit, giving 4. One trigger stays for
        // the unit still missing.
        Pass(35);
        Assert.Equal(4, life.GetCurrentEnergy());
        Assert.Single(sceduler.GetTriggers(TimeTriggerType.ENERGY));

        life.AddExtraEnergy(3);
        life.AddEnergy(1);
        life.TakeEnergy(1);
        // With extra energy added, the test expects 6 after the add and take, and no refill
        // trigger left.
        Assert.Equal(6, life.GetCurrentEnergy());
        Assert.Empty(sceduler.GetTriggers(TimeTriggerType.ENERGY));

        life.EnableUnlimitedEnergy(TimeSpan.FromHours(1));
        // Two one-hour periods merge into a single trigger of 2 hours rather than two triggers.
        life.EnableUnlimitedEnergy(TimeSpan.FromHours(1));
        var trigger = Assert.Single(sceduler.GetTriggers(TimeTriggerType.UNLIMITED_ENERGY));
        Assert.Equal(2, new TimeSpan(trigger.Interval).TotalHours, 2);
        // Setting IsUnlimitedEnergy to false ends the period and removes its trigger.
        life.IsUnlimitedEnergy = false;
        Assert.False(life.IsUnlimitedEnergy);
        Assert.Empty(sceduler.GetTriggers(TimeTriggerType.UNLIMITED_ENERGY));
    }

    [Fact]
    public void DueTriggersFireOnceAndPendingOnesStayAcrossRuns()
    {
        TestGame.Start("MainScene");
        var sceduler = TestGame.Service<ISceduleService>();
        int completed = 0, ticks = 0;
        sceduler.Subscribe(new TriggerTypeAction(TimeTriggerType.NONE, TimeTriggerAction.ON_COMPLETED, () => completed++));
        sceduler.Subscribe(new TriggerTypeAction(TimeTriggerType.NONE, TimeTriggerAction.ON_TIMER_UPDATE, () => ticks++));
        // The zero-interval trigger completes once during the 3-second run. Timer updates are only
        // bounded to 2 to 4, because their count depends on how the frames fall.
        sceduler.Scedule(new TimeTrigger(DateTime.Now, TimeSpan.Zero, TimeTriggerType.NONE));
        sceduler.Scedule(new TimeTrigger(DateTime.Now, TimeSpan.FromHours(1), TimeTriggerType.NONE));
        Host.Run(3f);
        Assert.Equal(1, completed);
        Assert.InRange(ticks, 2, 4);

        // Only the unfinished one-hour trigger is reloaded after the restart.
        TestGame.Restart();
        var pending = Assert.Single(TestGame.Service<ISceduleService>().GetTriggers(TimeTriggerType.NONE));
        Assert.Equal(TimeSpan.FromHours(1).Ticks, pending.Interval);
    }

    [Fact]
    public void TipsStepCompletesOnPlayAndStaysAcrossRuns()
    {
        TestGame.Start("GameScene", 1);
        var tips = TestGame.Service<ITipsService>();
        // On a fresh profile the StartLevel tip is due. Pressing Play completes it and makes
        // UsedHint due next.
        Assert.True(tips.ShouldShowHint(TipsStep.StartLevel));
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonPlay");
        Assert.False(tips.ShouldShowHint(TipsStep.StartLevel));
        Assert.True(tips.ShouldShowHint(TipsStep.UsedHint));

        TestGame.Restart();
        tips = TestGame.Service<ITipsService>();
        Assert.True(tips.IsStepCompleted(TipsStep.StartLevel));
        // InCompletedStep clears a step's completion, so its tip is due again.
        tips.InCompletedStep(TipsStep.StartLevel);
        Assert.True(tips.ShouldShowHint(TipsStep.StartLevel));
    }

    [Fact]
    public void DialogsStackNewestLastAndLeaveWhenClosedOrDestroyed()
    {
        TestGame.Start("MainScene");
        var dialogs = TestGame.Service<IDialogService>();
        int closed = 0;
        var store = dialogs.Open<StoreDialog>(false, () => closed++);
        var common = dialogs.Open<CommonDialog>();
        var options = dialogs.Open<OptionsDialog>();
        Assert.Same(options, dialogs.GetLastDialog());
        Assert.Same(common, dialogs.GetOpenedDialog<CommonDialog>());

        // Closing a dialog from the middle of the stack hides it and leaves the newest dialog on
        // top.
        dialogs.Close<CommonDialog>();
        Assert.False(common.gameObject.activeSelf);
        Assert.Same(options, dialogs.GetLastDialog());
        options.CloseAction();
        Assert.Same(store, dialogs.GetLastDialog());
        // Closing the store, the last one left, runs its close callback once and empties the
        // stack.
        store.CloseAction();
        Assert.Equal(1, closed);
        Assert.False(dialogs.HasOpenedDialogs());

        dialogs.Open<OptionsDialog>();
        // Loading a scene drops dialogs that are still open.
        EngineHost.LoadScene("MainScene");
        Assert.False(dialogs.HasOpenedDialogs());
    }

    [Fact]
    public void ShopSellsForEnoughGemsAndNoLivesWhileFull()
    {
        TestGame.Start("MainScene");
        var shop = TestGame.Service<IShopService>();
        var info = TestGame.Service<IGameInfoServices>();
        var changed = 0;
        shop.onItemChanged = c => changed++;
        info.Gems = 20;
        // With 20 gems the unlimited hour is not bought: gems and the flag stay unchanged.
        shop.Buy(shop.Items.First(i => i.Id == "life_unlimited_1h"));
        Assert.Equal(20, info.Gems);
        Assert.False(TestGame.Service<ILifeService>().IsUnlimitedEnergy);

        // A single life while lives are full shows a message and costs nothing.
        shop.Buy(shop.Items.First(i => i.Id == "life_1"));
        Assert.Contains("Your lives are already full.", TestGame.Screen());
        Assert.Equal(20, info.Gems);

        shop.Buy(shop.Items.First(i => i.Id == "life_extra_3"));
        shop.Buy(shop.Items.First(i => i.Id == "hints_1"));
        // The extra lives and the hint together spend all 20 gems, giving 8 energy, 1 hint and two
        // change notifications.
        Assert.Equal(8, TestGame.Service<ILifeService>().GetCurrentEnergy());
        Assert.Equal((0, 1, 2), (info.Gems, info.Hints, changed));
    }

    [Fact]
    public void DoubleTimeEndsAfterItsPeriodAndPeriodsAddUpAcrossRuns()
    {
        TestGame.Start("MainScene");
        var info = TestGame.Service<IGameInfoServices>();
        info.AddDoubleTime(TimeSpan.FromMilliseconds(300));
        Assert.True(info.IsDoubleTime);
        // After 350 ms the 300 ms period is over, and DoubleTimeLeft reports zero.
        Thread.Sleep(350);
        Assert.False(info.IsDoubleTime);
        Assert.Equal(TimeSpan.Zero, info.DoubleTimeLeft);

        // Two one-hour additions sum to 120 minutes, and that total survives a restart.
        info.AddDoubleTime(TimeSpan.FromHours(1));
        info.AddDoubleTime(TimeSpan.FromHours(1));
        TestGame.Restart();
        Assert.Equal(120, TestGame.Service<IGameInfoServices>().DoubleTimeLeft.TotalMinutes, 0);
    }
}
