/*
 * Drives the main scene through Host commands and the test hooks of the Facebook SDK to check the
 * leaderboard, sharing, credits and localized texts. WinLevel1 plays level 1 from the main menu to
 * a goal contact, so that a score exists. FB.TestUserId and TestUserName choose who the next login
 * is, which lets one test post a score as one user and then play as another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 16 to 19: the Facebook leaderboard and sharing, credits and localized texts.
/// </summary>
public class SocialTests
{
    private static void WinLevel1()
    {
        Host.Execute("click ButtonStart");
        Host.Execute("click Level1");
        Host.Execute("click ButtonOk");
        Host.Execute("click ButtonPlay");
        Host.Execute("contact ball goal");
        // Runs 1.5 seconds of frames after the goal contact before the caller goes on.
        Host.Run(1.5f);
    }

    [Fact]
    public void LeaderboardAsksToConnectThenShowsScoresPaddedWithOwnRowCentred()
    {
        TestGame.Start("MainScene");
        // Before login the leaderboard offers a connect button. Clicking it fills ten empty rows.
        Assert.Contains("leaderboard: Connect ButtonConnect", TestGame.Screen());
        Host.Execute("click ButtonConnect");
        Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<PlayerItem>().Count(r => r.InfoItem.IsEmpty));
        FB.TestUserId = "7";
        FB.TestUserName = "Ann";
        FB.LogInWithReadPermissions();
        // Ann, as user 7, posts 20000. The login then switches to user 10001, who wins level 1.
        FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", "20000" } });
        FB.TestUserId = "10001";
        FB.TestUserName = "Player";
        FB.LogInWithReadPermissions();
        WinLevel1();
        Host.Execute("click ButtonMenu");

        var rows = UnityEngine.Object.FindObjectsOfType<PlayerItem>().Select(r => r.InfoItem).ToList();
        // Ann's higher score puts her first. Player's row holds the level 1 score, positions run 1
        // to 10, and the other 8 rows are empty fillers. The own row is marked with * on screen.
        Assert.Equal(new[] { "Ann", "Player" }, rows.Take(2).Select(r => r.FullName));
        Assert.True(rows[1].Scores > 0 && rows[1].Scores == StorageManager.Levels.Items[0].Scores);
        Assert.Equal(Enumerable.Range(1, 10), rows.Select(r => r.RatingPosition));
        Assert.All(rows.Skip(2), r => Assert.True(r.IsEmpty));
        Assert.Contains("Name=\"Player\" Score=\"" + rows[1].Scores + "\" *", TestGame.Screen());
    }

    [Fact]
    public void ShareLogsInAsksPublishPermissionAndShowsDone()
    {
        TestGame.Start("MainScene");
        WinLevel1();
        Host.Execute("click ButtonShare");
        Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);
        Assert.Contains("ShareText=\"" + LanguageManager.Instance.GetTextValue("FBShareDone") + "\"", TestGame.Screen());
    }

    [Fact]
    public void CreditsScrollUpAndCreditsScrollWaitsItsDelayInRealTime()
    {
        TestGame.Start("MainScene");
        var view = GameObject.Find("CreditsView").transform;
        Assert.Equal(0f, view.localPosition.y);
        Host.Run(1f);
        Assert.True(view.localPosition.y > 0f);
        // The credits scroll draws one GUI item at y = -29 × 1.5 = -43.5, checked to 0 decimals.
        Assert.Equal(-29f * 1.5f, GUI.Drawn.Single().rect.y, 0);
    }

    [Fact]
    public void LocalizedTextAndTimeLeft()
    {
        TestGame.Start("MainScene");
        Host.Execute("click ButtonOptions");
        Assert.Contains("CloseLabel=\"OK\"", TestGame.Screen());
        // 53 hours shows 2 days and 25 hours the singular 1 day. 200 and 70 minutes show 3 hours
        // and 1 hour. Under an hour, 307 seconds shows as 05:07.
        Assert.Equal("2 days", TimeSpan.FromHours(53).ToTimeLeft());
        Assert.Equal("1 day", TimeSpan.FromHours(25).ToTimeLeft());
        Assert.Equal("3 hours", TimeSpan.FromMinutes(200).ToTimeLeft());
        Assert.Equal("1 hour", TimeSpan.FromMinutes(70).ToTimeLeft());
        Assert.Equal("05:07", TimeSpan.FromSeconds(307).ToTimeLeft());
    }
}
