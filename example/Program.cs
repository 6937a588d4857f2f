// The start: does Unity's part through the engine stand-in. It builds the Loading scene, builds the
// Main scene when the game loads it, runs frames, prints what a player would see and hear, and
// plays as a player and the phone would: the tap to start, a few taps, background, back, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmevan.APCP;
using Newtonsoft.Json;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Stays null until BuildMain runs when the game loads the Main scene, which Show checks before
    /// reading the tournament mission.
    /// </summary>
    public static MissionManager Missions { get; private set; }

    /// <summary>
    /// The Loading scene: LoadingManager's fields are filled while it is inactive, then it wakes.
    /// </summary>
    public static LoadingManager BuildLoading()
    {
        // BuildMain is registered as the Main scene's builder before the loading object wakes, so
        // it is in place whenever loading asks for that scene.
        UnityHost.Scenes["Main"] = BuildMain;
        var loadingObject = new GameObject("LoadingManager");
        // The object stays inactive while its fields are filled, so LoadingManager does not wake
        // while they are still empty; activating it afterwards is what wakes it.
        loadingObject.SetActive(false);
        var loading = loadingObject.AddComponent<LoadingManager>();
        loading.loadingCamera = Create<Camera>("LoadingCamera");
        loading.tongue = Create<Tongue>("Tongue");
        loading.loadingText = Create<tk2dTextMesh>("LoadingText");
        // The loading text's font comes from this component's LocalizeAsset, which reads
        // MultiLanguageSetting's FontAsset.
        loading.loadingText.gameObject.AddComponent<tk2dLocalizedFont>();
        loading.loadingBarSprite = Create<tk2dClippedSprite>("LoadingBar");
        loading.loadingBarText = Create<tk2dTextMesh>("LoadingBarText");
        loading.bottomRightAnchor = Create<Transform>("BottomRightAnchor");
        loading.versionText = Create<tk2dTextMesh>("VersionText");
        loading.userIDText = Create<tk2dTextMesh>("UserIDText");
        loading.newVersionPopUp = Create<OptionPopUp>("NewVersionPopUp");
        // The pop-up starts hidden, because Show and PopUp count an active object as a shown
        // pop-up.
        loading.newVersionPopUp.gameObject.SetActive(false);
        loadingObject.SetActive(true);
        return loading;
    }

    /// <summary>
    /// The Main scene: MissionManager's fields come from the missions' data file.
    /// </summary>
    public static void BuildMain()
    {
        var missionObject = new GameObject("MissionManager");
        missionObject.SetActive(false);
        Missions = missionObject.AddComponent<MissionManager>();
        // PopulateObject fills the existing MissionManager's fields from Missions.json while the
        // object is still inactive, so the mission data is there when it wakes.
        JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Missions.json")), Missions);
        missionObject.SetActive(true);
    }

    /// <summary>
    /// Each part gets its own new GameObject holding a single component of type T.
    /// </summary>
    private static T Create<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}

public static class Program
{
    /// <summary>
    /// Holds the last value printed under each label, so Print writes only changes.
    /// </summary>
    private static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    private static LoadingManager loading;

    public static int Main()
    {
        loading = Scenes.BuildLoading();
        string touchText = Language.Get("ui_text_touchscreen", "Game");
        // Show is evaluated first and is always false, so the condition goes on to the other two
        // checks. Show only prints and presses buttons on each check, and the run ends on quit, on
        // the touch-screen text or at the 120 limit.
        UnityHost.RunUntil(() => Show() || UnityHost.HasQuit || loading.loadingText.text == touchText, 120f);
        // The condition is checked again because reaching the limit also ends the run.
        if (UnityHost.HasQuit || loading.loadingText.text != touchText)
        {
            Show();
            Console.WriteLine(UnityHost.HasQuit ? "The game quit on the loading screen." : "Loading did not reach the touch-screen text.");
            return 0;
        }

        Console.WriteLine("-- the player taps the screen");
        UnityHost.PressMouse();
        UnityHost.Frame();
        // Unity's == reports a destroyed component as null, so this prints whether the loading
        // screen was destroyed.
        Console.WriteLine("Loading screen closed: " + (loading == null) + ", game started: " + GameManager.Instance.IsGameStarted);

        Console.WriteLine("-- the player joins today's tournament, taps three times and molts once");
        MonoSingleton<TournamentManager>.Instance.JoinTournament(DateTime.Today);
        for (int i = 0; i < 3; i++)
        {
            // InputManager reads IsGameStarted after it checks a press, so the start tap is never
            // a game tap and these taps on later frames are.
            UnityHost.PressMouse(100, 200);
            UnityHost.Frame();
        }
        PlayerSystem.Instance.Prestige();
        // Show never returns true, so this runs for the whole limit and prints whatever changes.
        UnityHost.RunUntil(Show, 15f);

        Console.WriteLine("-- the phone sends the game to the background");
        UnityHost.Pause(true);
        Show();
        Console.WriteLine("-- the player comes back");
        UnityHost.Pause(false);
        Show();
        Console.WriteLine("-- the player quits");
        UnityHost.Quit();
        Show();
        return 0;
    }

    /// <summary>
    /// Prints what changed since the last frame; presses the dialog's button and the pop-up's OK once
    /// they have been seen. Always false, so that a run goes on.
    /// </summary>
    private static bool Show()
    {
        // Before the Main scene exists, mission stays null and the tournament line is not printed.
        var mission = Scenes.Missions == null ? null : Scenes.Missions.TournamentMission;
        var plugins = PluginAgent.Instance;
        Print("Loading text", loading.loadingText.text);
        Print("Version", loading.versionText.text);
        Print("User id", loading.userIDText.text);
        Print("Dialog", plugins.DialogTitle == null ? null : plugins.DialogTitle + ": " + plugins.DialogMessage + " [" + plugins.DialogButton + "]");
        Print("New-version pop-up", loading.newVersionPopUp.gameObject.activeSelf ? "shown [OK] [Cancel]" : null);
        Print("Music", MonoSingleton<AudioManager>.Instance.CurrentMusic.ToString());
        Print("Interstitial", APCPAgent.Instance.LastInterstitial);
        Print("Store opened", Application.OpenedURL);
        Print("Tournament mission", mission == null ? null : mission.MissionObjective + " " + mission.CurrentProgress + "/" + mission.Target);
        Print("Scheduled notifications", string.Join("; ", plugins.Notifications.Select(n => n.date + " " + n.title + ": " + n.message)));

        // A dialog is pressed before the pop-up, one press per call. A pop-up behind a dialog is
        // pressed on a later frame.
        if (plugins.DialogTitle != null)
        {
            Console.WriteLine("-- the player presses " + plugins.DialogButton);
            plugins.PressDialogButton();
        }
        else if (loading != null && loading.newVersionPopUp.gameObject.activeSelf)
        {
            Console.WriteLine("-- the player presses OK on the pop-up");
            // OK only runs the pop-up's action, so hiding the pop-up is left to that action.
            loading.newVersionPopUp.OnOkButtonClick();
        }
        return false;
    }

    private static void Print(string label, string value)
    {
        string last;
        // Skips a label that has never been printed and is empty, and skips a value equal to the
        // last one printed. For example, Dialog null prints nothing, "T: M [OK]" prints, null then
        // prints "(none)", and another null is skipped.
        if (string.IsNullOrEmpty(value) && !shown.ContainsKey(label) || shown.TryGetValue(label, out last) && last == value)
        {
            return;
        }
        shown[label] = value;
        // Time is shown right-aligned in six characters with one decimal, so 12.5 prints as "[
        // 12.5s]".
        Console.WriteLine("[{0,6:0.0}s] {1}: {2}", Time.time, label, string.IsNullOrEmpty(value) ? "(none)" : value);
    }
}
