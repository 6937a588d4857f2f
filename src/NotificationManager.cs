/*
 * Schedules a local notification about the next tournament end and clears pending notifications
 * while the game is in the foreground. A coroutine asks a Parse cloud function for the seconds
 * until the tournament ends, retrying every five minutes until it succeeds, and stores the
 * resulting end time in PlayerPrefs. When the app is paused or quits, SetNotifications turns that
 * end time into a reminder at a fixed hour, and on resume the reminders are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class NotificationManager : MonoSingleton<NotificationManager>
{
	private const string NOTIFY_TOURNAMENT_KEY = "NOTIFY_TOURNAMENT";
	private const string NEXTTOURNAMENT_KEY = "NEXTTOURNAMENT";

    /// <summary>
    /// Reminder hours in 24-hour time, and the distance from the end hour at which the reminder
    /// switches to the earlier hour.
    /// </summary>
    private const int TOURNAMENT_HOUR_1 = 20;
    private const int TOURNAMENT_HOUR_2 = 13;
    private const int TOURNAMENT_HOURS_DIFF = 3;

    public bool IsTournamentNotificationEnabled
    {
        get
        {
            // Defaults to enabled when the preference has never been set.
            return UnityEngine.PlayerPrefs.GetInt(NOTIFY_TOURNAMENT_KEY, 1) == 1;
        }
        set
        {
            UnityEngine.PlayerPrefs.SetInt(NOTIFY_TOURNAMENT_KEY, value ? 1 : 0);
        }
    }

    private DateTime? nextTournamentDate;
    /// <summary>
    /// Read from PlayerPrefs once and cached in nextTournamentDate. The time is stored as DateTime
    /// ticks in a string, and a far-future default is used when nothing is stored.
    /// </summary>
    private DateTime NextTournamentEndDate
    {
        get
        {
            if (!nextTournamentDate.HasValue)
            {
                if (UnityEngine.PlayerPrefs.HasKey(NEXTTOURNAMENT_KEY))
                {
                    nextTournamentDate = new DateTime(Convert.ToInt64(UnityEngine.PlayerPrefs.GetString(NEXTTOURNAMENT_KEY)));
                }
                else
                {
                    nextTournamentDate = new DateTime(2099, 1, 1);
                }
            }

            return nextTournamentDate.Value;
        }

        set
        {
            nextTournamentDate = value;
            UnityEngine.PlayerPrefs.SetString(NEXTTOURNAMENT_KEY, value.Ticks.ToString());
        }
    }

    protected override void init()
    {
        base.init();
        // Pending notifications are cleared at startup, so reminders exist only while the app is
        // paused or closed.
        PluginAgent.Instance.registerNotification(false);
        ClearNotifications();
    }
	
	public void Load()
	{
		StartCoroutine( GetTournamentTimeForNotificationAsync() );
		// Each tournament join starts another fetch, since the returned end time depends on
		// whether the player is in a tournament.
		MonoSingleton<TournamentManager>.Instance.OnJoinTournament += TournamentManagerJoinTournamentHandler;
	}

	private void TournamentManagerJoinTournamentHandler()
	{
		StartCoroutine(GetTournamentTimeForNotificationAsync());
	}

    private IEnumerator GetTournamentTimeForNotificationAsync()
    {
        bool isSuccess = false;
        // Retries until a call succeeds. After a failed or timed-out call, or when offline, it
        // waits 300 seconds; the wait also runs once after success before the coroutine ends.
        while (!isSuccess)
        {
            if (NetworkUtils.IsConnectionReachable())
            {
                var requestParams = new Dictionary<string, object>();
                requestParams.Add("platform", MonoSingleton<GameSettings>.Instance.Platform);
                requestParams.Add("inTournament", (MonoSingleton<TournamentManager>.Instance.CurrentPlayerStatus != TournamentManager.PlayerStatus.NotJoint) &&
                                                            (MonoSingleton<TournamentManager>.Instance.CurrentTournamentStatus == TournamentManager.TournamentStatus.InProgress));

                var task = ParseCloud.CallFunctionAsync<double>("getTournamentEndTimeForNotification", requestParams);
                var timeout = TimeoutHelper.CreateTimeout(30f);
                
                while (!task.IsCompleted && !timeout.HasReached)
                {
                    yield return null;
                }

                if (ParseUtils.CheckTaskSuccess("GetTournamentTimeForNotificationAsync", task, timeout))
                {
                    // The cloud function returns seconds from now, which are converted to a local
                    // end time and saved.
                    NextTournamentEndDate = DateTime.Now.AddSeconds(task.Result);
                    isSuccess = true;
                }
            }

            yield return new UnityEngine.WaitForSeconds(300);
        }
    }

    public void SetNotifications()
    {
        // Only players with at least one prestige get the reminder, and only when they have not
        // turned it off.
        if (IsTournamentNotificationEnabled && PlayerSystem.Instance.PrestigeCount > 0)
        {
            DateTime notificationDate;          

            // From the end hour: end at 22:00 gives 13:00 the same day, end at 17:00 gives 13:00
            // the same day, and end at 10:00 gives 20:00 the day before.
            if(NextTournamentEndDate.Hour >= TOURNAMENT_HOUR_1)
            {
                if(NextTournamentEndDate.Hour - TOURNAMENT_HOURS_DIFF <= TOURNAMENT_HOUR_1)
                {
                    notificationDate = new DateTime(NextTournamentEndDate.Year, NextTournamentEndDate.Month, NextTournamentEndDate.Day, TOURNAMENT_HOUR_2, 0, 0);
                }
                else
                {
                    notificationDate = new DateTime(NextTournamentEndDate.Year, NextTournamentEndDate.Month, NextTournamentEndDate.Day, TOURNAMENT_HOUR_1, 0, 0);
                }
            }
            else
            {
                if(NextTournamentEndDate.Hour + TOURNAMENT_HOURS_DIFF >= TOURNAMENT_HOUR_1)
                {
                    notificationDate = new DateTime(NextTournamentEndDate.Year, NextTournamentEndDate.Month, NextTournamentEndDate.Day, TOURNAMENT_HOUR_2, 0, 0);
                }
                else
                {
                    notificationDate = new DateTime(NextTournamentEndDate.Year, NextTournamentEndDate.Month, NextTournamentEndDate.Day, TOURNAMENT_HOUR_1, 0, 0);
                    notificationDate = notificationDate.AddDays(-1);
                }
            }

            // Reminder times that have already passed are not scheduled.
            if (notificationDate.CompareTo(DateTime.Now) > 0)
            {
                PluginAgent.Instance.setNotification(Language.Get("notification_tournament_title", "Game"), Language.Get("notification_tournament_message", "Game"), notificationDate, string.Empty, 0, "icon_not");
            }
        }
    }

    public void ClearNotifications()
    {
        PluginAgent.Instance.clearNotification(false);
    }

    /// <summary>
    /// Pausing schedules the reminder and resuming clears it, so it only fires while the game is in
    /// the background.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SetNotifications();
        }
        else
        {
            ClearNotifications();
        }
    }

    protected override void OnApplicationQuit()
    {
        SetNotifications();
        base.OnApplicationQuit();
    }
}
