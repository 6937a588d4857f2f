using System;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    private static DateTime StoredEndDate()
    {
        // The end time is stored as DateTime ticks written as a decimal string under
        // "NEXTTOURNAMENT".
        return new DateTime(Convert.ToInt64(PlayerPrefs.GetString("NEXTTOURNAMENT")));
    }

    private static NotificationManager WithEndDate(DateTime endDate)
    {
        PlayerPrefs.SetString("NEXTTOURNAMENT", endDate.Ticks.ToString());
        // Prestiging first matters because nothing is scheduled before the first prestige, as the
        // test below checks.
        PlayerSystem.Instance.Prestige();
        return MonoSingleton<NotificationManager>.Instance;
    }

    [Fact]
    public void TheEndTimeComesFromTheCloudAndJoiningATournamentFetchesItAgain()
    {
        Cloud("getTournamentEndTimeForNotification", 7200);
        StartGame();
        // The cloud value is in seconds, so 7200 should put the stored end about two hours from
        // now, within one minute either way.
        Assert.InRange((StoredEndDate() - DateTime.Now.AddHours(2)).TotalMinutes, -1, 1);

        Cloud("getTournamentEndTimeForNotification", 3600);
        MonoSingleton<TournamentManager>.Instance.JoinTournament(DateTime.Today);
        Assert.InRange((StoredEndDate() - DateTime.Now.AddHours(1)).TotalMinutes, -1, 1);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithoutNetworkOrWhenTheCallFailsItRetriesAfter300Seconds(bool networkDown)
    {
        if (networkDown)
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        else
        {
            Cloud("getTournamentEndTimeForNotification", null);
        }
        StartGame();
        // Network and cloud reply are restored before time advances, so only the retry can fill
        // the key.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Cloud("getTournamentEndTimeForNotification", 7200);
        UnityHost.Run(290f);
        Assert.False(PlayerPrefs.HasKey("NEXTTOURNAMENT"));
        // 290 s plus 20 s passes the 300 s retry point; at 290 s alone it has not fired yet.
        UnityHost.Run(20f);
        Assert.True(PlayerPrefs.HasKey("NEXTTOURNAMENT"));
    }

    /// <summary>
    /// End 22:30 and 18:30 on the 6th both notify at 13:00 that day, while 15:30 notifies at 20:00
    /// the evening before.
    /// </summary>
    [Theory]
    [InlineData(22, 6, 13)]
    [InlineData(18, 6, 13)]
    [InlineData(15, 5, 20)]
    public void GoingToTheBackgroundSchedulesTheNotificationByTheEndHourAndComingBackClearsIt(int endHour, int day, int hour)
    {
        WithEndDate(new DateTime(2099, 1, 6, endHour, 30, 0));
        UnityHost.Pause(true);
        Assert.Equal(new DateTime(2099, 1, day, hour, 0, 0), Assert.Single(PluginAgent.Instance.Notifications).date);
        Assert.Equal("Tournament", PluginAgent.Instance.Notifications[0].title);

        UnityHost.Pause(false);
        Assert.Empty(PluginAgent.Instance.Notifications);
    }

    [Fact]
    public void NothingIsScheduledBeforeTheFirstPrestigeWhenOffOrWhenTheTimeHasPassed()
    {
        PlayerPrefs.SetString("NEXTTOURNAMENT", new DateTime(2099, 1, 6, 15, 0, 0).Ticks.ToString());
        MonoSingleton<NotificationManager>.Instance.SetNotifications();
        Assert.Empty(PluginAgent.Instance.Notifications);

        PlayerSystem.Instance.Prestige();
        MonoSingleton<NotificationManager>.Instance.IsTournamentNotificationEnabled = false;
        // The reset checks that the disabled setting survives a restart.
        UnityHost.Reset();
        Assert.False(MonoSingleton<NotificationManager>.Instance.IsTournamentNotificationEnabled);
        UnityHost.Pause(true);
        Assert.Empty(PluginAgent.Instance.Notifications);

        MonoSingleton<NotificationManager>.Instance.IsTournamentNotificationEnabled = true;
        WithEndDate(DateTime.Now.AddHours(-1)).SetNotifications();
        Assert.Empty(PluginAgent.Instance.Notifications);
    }

    [Fact]
    public void StartingClearsPendingNotifications()
    {
        PluginAgent.Instance.setNotification("Tournament", "left over", DateTime.Now.AddDays(1), string.Empty, 0, "icon_not");
        // ToString only touches Instance so the manager gets created, which clears leftover
        // notifications and registers.
        MonoSingleton<NotificationManager>.Instance.ToString();
        Assert.Empty(PluginAgent.Instance.Notifications);
        Assert.True(PluginAgent.Instance.IsNotificationRegistered);
    }
}
