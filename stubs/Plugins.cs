// Stand-ins for the maker's native plug-ins: APCPAgent (ads and consent), GameAgent (game-service
// sign-in; the account is the setting GAME_ACCOUNT, none means not signed in) and PluginAgent
// (device notifications and dialogs). They keep what the device would show.
using System;
using System.Collections.Generic;

namespace Evmevan.APCP
{
    public class APCPAgent
    {
        internal static APCPAgent instance;
        public static APCPAgent Instance { get { return instance ?? (instance = new APCPAgent()); } }

        public bool IsInitialized, IsConnected;
        public bool? Consent;
        public string LastInterstitial;

        public void initClient() { IsInitialized = true; }

        public void setConsent(bool consent) { Consent = consent; }

        /// <summary>The consent form answers with the consent the player has given, none meaning no.</summary>
        public void showConsent(string url, Action<bool> callback) { callback(Consent == true); }

        public void connect(Action callback)
        {
            IsConnected = IsInitialized;
            if (callback != null) callback();
        }

        public void showInterstitial(string placement, Action callback)
        {
            if (IsConnected) LastInterstitial = placement;
            if (callback != null) callback();
        }
    }
}

public class GameAgent
{
    public static string Account = Environment.GetEnvironmentVariable("GAME_ACCOUNT");
    public static GameAgent Instance { get; internal set; }

    private bool isSetUp, isConnected;

    public static void createInstanceIfNeed()
    {
        if (Instance == null) Instance = new GameAgent();
    }

    public void setupClient() { isSetUp = true; }

    /// <summary>Calls back with 0 when signed in, 1 when not.</summary>
    public void connect(Action<int> callback, bool silent)
    {
        isConnected = isSetUp && !string.IsNullOrEmpty(Account);
        callback(isConnected ? 0 : 1);
    }

    public bool isLogined() { return isConnected; }

    public string getAccountId() { return isConnected ? Account : string.Empty; }
}

public class PluginAgent
{
    internal static PluginAgent instance;
    public static PluginAgent Instance { get { return instance ?? (instance = new PluginAgent()); } }

    public bool IsNotificationRegistered;
    public readonly List<(DateTime date, string title, string message)> Notifications = new List<(DateTime, string, string)>();
    public string DialogTitle, DialogMessage, DialogButton;
    private Action onDialogClick;

    public void registerNotification(bool requestPermission) { IsNotificationRegistered = true; }

    public void setNotification(string title, string message, DateTime date, string sound, int id, string icon)
    {
        Notifications.Add((date, title, message));
    }

    public void clearNotification(bool clearShown) { Notifications.Clear(); }

    public void callDialogBox(string title, string message, string button, Action onClick, bool cancelable)
    {
        DialogTitle = title;
        DialogMessage = message;
        DialogButton = button;
        onDialogClick = onClick;
    }

    /// <summary>The host's press of the dialog's button: the dialog closes and its action runs.</summary>
    public void PressDialogButton()
    {
        var onClick = onDialogClick;
        DialogTitle = DialogMessage = DialogButton = null;
        onDialogClick = null;
        onClick();
    }
}
