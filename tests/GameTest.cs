using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using Xunit;

// The game uses singletons and the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, with its own device storage and cloud answers.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("game-test").FullName;
    private readonly Dictionary<string, object> cloud = new Dictionary<string, object>
    {
        { "getGameSettings", new { minimumVersion = 100, currentVersion = 152 } },
        { "getTournamentEndTimeForNotification", 86400 },
        { "logout", "SUCCESS" },
        { "loginWithGameService", "cloud-user" }
    };
    protected LoadingManager loading;

    protected GameTest()
    {
        UnityHost.Reset();
        PlayerPrefs.FilePath = Path.Combine(folder, "prefs.json");
        ParseCloud.AnswersFile = Path.Combine(folder, "cloud.json");
        GameAgent.Account = null;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Cloud("checkCloudData", "SUCCESS");
    }

    /// <summary>
    /// Sets a cloud function's answer; null takes it away, so that calling it fails.
    /// </summary>
    protected void Cloud(string function, object answer)
    {
        if (answer == null)
        {
            cloud.Remove(function);
        }
        else
        {
            cloud[function] = answer;
        }
        File.WriteAllText(ParseCloud.AnswersFile, JsonConvert.SerializeObject(cloud));
    }

    protected bool LoadToTouchScreen()
    {
        loading = Scenes.BuildLoading();
        return UnityHost.RunUntil(() => loading.loadingText.text == Language.Get("ui_text_touchscreen", "Game"), 30f);
    }

    protected MissionManager StartGame()
    {
        Assert.True(LoadToTouchScreen());
        Tap();
        Assert.True(GameManager.Instance.IsGameStarted);
        return Scenes.Missions;
    }

    protected static void Tap()
    {
        UnityHost.PressMouse();
        UnityHost.Frame();
    }

    public void Dispose()
    {
        UnityHost.Reset();
        Directory.Delete(folder, true);
    }
}
