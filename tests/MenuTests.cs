/*
 * Drives MainScene through host commands and checks the game state after each step. It covers menu
 * navigation, Facebook initialization and login, options volumes written to the audio mixer and
 * kept across a host reset, store purchases, timed bonuses and unlimited energy. Open<T> returns
 * the open dialog of a type, or null once it is closed. Mixer reads a group's exposed volume
 * parameter.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// Jobs 8, 11, 12, 13 and 15: the main menu, options, store, energy and time bonuses through the host.
/// </summary>
public class MenuTests
{
    private static T Open<T>() where T : BaseDialog
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// The parameter name is the group name plus "Volume". The assert makes a missing exposed
    /// parameter fail the test rather than read as zero.
    /// </summary>
    private static float Mixer(AudioMixerGroup group)
    {
        float value;
        Assert.True(group.audioMixer.GetFloat(group.name + "Volume", out value));
        return value;
    }

    [Fact]
    public void MenuButtonsFacebookInitEditorModeAndBackToLevels()
    {
        TestGame.Start("MainScene");
        Assert.True(FB.IsInitialized);
        Host.Execute("click ButtonStart");
        Assert.Contains("missions: 1 Current, 2 Locked", TestGame.Screen());
        Host.Execute("click ButtonOptions");
        Host.Execute("click ButtonStore");
        // Escape closes only the store opened from Options, so Options stays open.
        Host.Execute("key Escape");
        Assert.Null(Open<StoreDialog>());
        Assert.NotNull(Open<OptionsDialog>());
        Host.Execute("click ButtonEditorOn");
        Assert.True(GameManager.IsEditorMode);
        Host.Execute("click ButtonEditorOff");
        Assert.False(GameManager.IsEditorMode);
        Host.Execute("click ButtonFacebookPage");
        Assert.Equal("https://www.facebook.com/examplestudio", EngineHost.LastOpenedUrl);

        // Level 2 is still locked, so clicking it neither leaves MainScene nor changes the mission
        // list.
        Host.Execute("click Level2");
        Assert.Equal("MainScene", EngineHost.ActiveScene);
        Assert.Contains("missions: 1 Current, 2 Locked", TestGame.Screen());
        Host.Execute("click Level1");
        Assert.Equal(1, ScenesManager.CurrentLevel);
        Host.Execute("click ButtonOk");
        Host.Execute("key Escape");
        Host.Execute("click ButtonSelectLevel");
        Assert.Equal("MainScene", EngineHost.ActiveScene);
        Assert.NotNull(GameObject.Find("Missions"));
        Host.Execute("click ButtonExit");
        Assert.True(EngineHost.QuitRequested);

        // With the connected flag saved, loading the scene again logs in as well as initializing.
        SettingsManager.IsFBConnected = true;
        EngineHost.LoadScene("MainScene");
        Assert.True(FB.IsLoggedIn);
    }

    [Fact]
    public void OptionsSetTheMixerInDecibelsAndKeepTheVolumesAcrossRuns()
    {
        TestGame.Start("MainScene");
        Host.Execute("click ButtonOptions");
        // The default sound volume of -6.02 dB is 20 × log10(0.5), the value for half volume.
        Assert.Equal(-6.02f, Mixer(Prefabs.SoundGroup), 2);
        Host.Execute("slide SoundSlider 0.1");
        Host.Execute("slide MusicSlider 0");
        // A slider value of 0.1 gives 20 × log10(0.1) = -20 dB.
        Assert.Equal(-20f, Mixer(Prefabs.SoundGroup), 2);
        // A slider value of 0 sets -80 dB rather than the minus infinity the logarithm would give.
        Assert.Equal(-80f, Mixer(Prefabs.MusicGroup));

        // The host is rebuilt over the same data folder, so the volumes saved above are loaded
        // again.
        EngineHost.Reset();
        Host.Setup(Path.Combine(TestGame.Root, "src"), TestGame.DataDir);
        EngineHost.LoadScene("MainScene");
        Host.Execute("click ButtonOptions");
        Assert.Equal(0.1f, Open<OptionsDialog>()._soundSlider.value);
        Assert.Equal(-80f, Mixer(Prefabs.MusicGroup));
    }

    [Fact]
    public void StoreTabsAndBuyingWithGemsRealMoneyOrAnAd()
    {
        TestGame.Start("MainScene");
        Host.Execute("click ButtonStore");
        // The store opens on the Gems tab with no gems.
        Assert.Contains("Gems=\"0\" Tab=\"Gems\" Title=\"5 Gems\"", TestGame.Screen());
        Host.Execute("click BuyItem2");
        // BuyItem2 does nothing without gems; BuyItem1 below adds 5 gems without spending any.
        Assert.Equal(0, TestGame.Service<IGameInfoServices>().Gems);
        Host.Execute("click BuyItem1");
        Assert.Contains("Gems=\"5\"", TestGame.Screen());

        Host.Execute("click TabLives");
        // The lives tab lists six offers.
        Assert.Equal(6, Open<StoreDialog>().GetComponentsInChildren<StoreContainer>().Length);
        Host.Execute("click TabTime");
        Host.Execute("click BuyItem1");
        // The first time offer fails with 0 gems. With 12 gems it adds 30 seconds and leaves 2, so
        // it costs 10.
        Assert.Equal(0, TestGame.Service<IGameInfoServices>().AdditionalTime);
        TestGame.Service<IGameInfoServices>().Gems = 12;
        Host.Execute("click BuyItem1");
        Assert.Equal(30, TestGame.Service<IGameInfoServices>().AdditionalTime);
        Assert.Contains("Gems=\"2\" Tab=\"Time\"", TestGame.Screen());
    }

    [Fact]
    public void BoughtTimeBonusesAnimateAndAddToTheClock()
    {
        TestGame.Start("MainScene");
        TestGame.Service<IGameInfoServices>().AdditionalTime = 30;
        TestGame.Service<IGameInfoServices>().AddDoubleTime(TimeSpan.FromHours(1));
        Host.Execute("click ButtonStart");
        Host.Execute("click Level1");
        Host.Execute("click ButtonOk");
        Host.Run(0.5f);
        // Double time shows its x2 bonus first.
        Assert.Contains("bonus x2", TestGame.Screen());
        Host.Run(0.9f);
        // Level 1's 60 seconds doubled to 120, with the bought +30 still pending.
        Assert.Contains("timer 120  hints 0  gems 0  energy 5  bonus +30", TestGame.Screen());
        Host.Run(1f);
        // After another second the +30 is added: 120 + 30 = 150.
        Assert.Equal("150", GameManager.Instance.TimerLabel.text);
    }

    [Fact]
    public void UnlimitedEnergyBoughtShowsInTheFailureDialogAndTryAgainIsFree()
    {
        TestGame.Start("MainScene");
        TestGame.Service<IGameInfoServices>().Gems = 30;
        Host.Execute("click ButtonStore");
        Host.Execute("click TabLives");
        Host.Execute("click BuyItem5");
        // BuyItem5 on the lives tab, bought with gems, gives unlimited energy.
        Assert.True(TestGame.Service<ILifeService>().IsUnlimitedEnergy);

        // Level 2 is made Current directly, so the test need not win level 1 first.
        StorageManager.Levels.Items[1].State = LevelStateEnum.Current;
        Host.Execute("click ButtonStart");
        Host.Execute("click Level2");
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonPlay");
        Host.Execute("contact ball file");
        Host.Run(1.5f);
        Assert.Contains("Lives=\"∞\"", TestGame.Screen());
        Host.Execute("click ButtonTryAgain");
        // With unlimited energy, Try Again keeps 5, where GameSceneTests drops to 4.
        Assert.Equal(5, TestGame.Service<ILifeService>().GetCurrentEnergy());
    }
}
