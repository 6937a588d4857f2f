using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

/// <summary>
/// The versions the cloud back end asks for; IsLoaded stays false when they could not be read.
/// </summary>
public class GameSettings : MonoSingleton<GameSettings>
{
    public bool IsLoaded { get; private set; }
    public int MinimumVersion { get; private set; }
    public int CurrentVersion { get; private set; }

    public string Platform
    {
        // The store links point at the Android market.
        get { return "android"; }
    }

    public IEnumerator LoadSettingsCoroutine(Action<bool> callback)
    {
        var requestParams = new Dictionary<string, object>();
        requestParams.Add("platform", Platform);
        var task = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("getGameSettings", requestParams);
        var timeout = TimeoutHelper.CreateTimeout(30f);
        while (!task.IsCompleted && !timeout.HasReached)
        {
            yield return null;
        }

        IsLoaded = ParseUtils.CheckTaskSuccess("LoadSettingsCoroutine", task, timeout);
        if (IsLoaded)
        {
            MinimumVersion = Convert.ToInt32(task.Result["minimumVersion"]);
            CurrentVersion = Convert.ToInt32(task.Result["currentVersion"]);
        }
        if (callback != null)
        {
            callback(IsLoaded);
        }
    }
}
