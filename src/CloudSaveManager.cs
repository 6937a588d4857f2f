using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;

/// <summary>
/// The cloud-save user is kept on the device. Each call asks the cloud back end and calls back
/// with its result, or with FAILED when the call fails or times out.
/// </summary>
public class CloudSaveManager : MonoSingleton<CloudSaveManager>
{
    public enum CloudResult
    {
        SUCCESS,
        REQUIRE_RESTART,
        ACCOUNT_INVALID_MERGED,
        FAILED
    }

    private const string USER_ID_KEY = "CloudSaveUserId";

    public bool IsCloudSaveEnabled { get; set; }

    public bool IsUserLoggedIn
    {
        get { return PlayerPrefs.HasKey(USER_ID_KEY); }
    }

    public string UserId
    {
        get { return PlayerPrefs.GetString(USER_ID_KEY, string.Empty); }
    }

    public void CheckCloudData(string saveData, Action<CloudResult> callback)
    {
        var requestParams = new Dictionary<string, object> { { "userId", UserId }, { "saveData", saveData } };
        StartCoroutine(CallCloudFunction("checkCloudData", requestParams, callback, (answer) =>
        {
            callback((CloudResult)Enum.Parse(typeof(CloudResult), answer));
        }));
    }

    public void Logout(Action<CloudResult> callback)
    {
        var requestParams = new Dictionary<string, object> { { "userId", UserId } };
        StartCoroutine(CallCloudFunction("logout", requestParams, callback, (answer) =>
        {
            PlayerPrefs.DeleteKey(USER_ID_KEY);
            callback(CloudResult.SUCCESS);
        }));
    }

    /// <summary>
    /// Signs in with the game service's account; the back end answers with the cloud-save user id.
    /// </summary>
    public void LoginWithGameService(Action<CloudResult> callback)
    {
        var requestParams = new Dictionary<string, object> { { "accountId", GameAgent.Instance.getAccountId() } };
        StartCoroutine(CallCloudFunction("loginWithGameService", requestParams, callback, (userId) =>
        {
            PlayerPrefs.SetString(USER_ID_KEY, userId);
            callback(CloudResult.SUCCESS);
        }));
    }

    private IEnumerator CallCloudFunction(string name, Dictionary<string, object> requestParams, Action<CloudResult> callback, Action<string> onAnswer)
    {
        var task = ParseCloud.CallFunctionAsync<string>(name, requestParams);
        var timeout = TimeoutHelper.CreateTimeout(30f);
        while (!task.IsCompleted && !timeout.HasReached)
        {
            yield return null;
        }

        if (ParseUtils.CheckTaskSuccess(name, task, timeout))
        {
            onAnswer(task.Result);
        }
        else
        {
            callback(CloudResult.FAILED);
        }
    }
}
