/*
 * Runs the startup screen as one coroutine sequence. It sets up privacy consent, then loads audio,
 * game-service login and remote settings in parallel, syncs cloud save, loads the save file, adds
 * the Main scene and hands progress reporting to the game manager, moving a clipped progress bar
 * at each stage. Asynchronous callbacks end a stage by flipping shared bool fields, which the
 * coroutines poll once per frame. When loading is done and a minimum display time has passed, a
 * tap starts the game and destroys the loading camera and this object.
 */
using UnityEngine;
using System.Collections;
using Evmevan.APCP;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class LoadingManager : MonoSingleton<LoadingManager> {

    public Camera loadingCamera;
    public Tongue tongue;
    public tk2dTextMesh loadingText;
    public tk2dClippedSprite loadingBarSprite;
    public tk2dTextMesh loadingBarText;
    public Transform bottomRightAnchor;

    public tk2dTextMesh versionText;
    public tk2dTextMesh userIDText;
    public OptionPopUp newVersionPopUp;
    /// <summary>
    /// Lower bound in seconds, measured from the start of StartLoading. With the default 5, a load
    /// that takes 2 seconds waits 3 more before the tap prompt appears.
    /// </summary>
    public float minimumLoadingTime = 5f;

    /// <summary>
    /// The loading text stays hidden until StartLoading has localized its font. Its alpha tween
    /// loops forever as a yoyo, so every later text set on it keeps pulsing between full and half
    /// alpha.
    /// </summary>
    protected override void init() {
        base.init();
        
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        loadingText.gameObject.SetActive(false);
        MonoSingleton<MultiLanguageSetting>.Instance.setLanguageAsset();
        
        loadingText.DOToAlpha(0.5f, 1f).SetLoops(-1, LoopType.Yoyo);
        UpdateLoadingBar(0);
        
        versionText.SetText(GameVersion.Instance.GetShortVersionString(), true);
        userIDText.SetText(string.Empty, false);
        
        StartCoroutine(StartLoading());
    }

    private void Update() {
        // Taps are ignored until StartLoading sets canStartGame, and also while the new-version
        // popup is open, so dismissing that popup can't start the game.
        if (Input.GetMouseButtonDown(0) && canStartGame && !newVersionPopUp.gameObject.activeSelf) {
            GameManager.Instance.StartGame();
            // Main was loaded additively, so the loading camera and this object stay alive until
            // they are destroyed here.
            Destroy(loadingCamera.gameObject);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Set only at the very end of StartLoading; if loading stops early, it stays false and taps
    /// never start the game.
    /// </summary>
    private bool canStartGame = false;

	private bool privacyDialogShouldBeRePrompt = false;

    private void ShowTongue() {
        tongue.StartTongueAttack();
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.MONSTER_ATTACK, false, 1f);

        // Reschedules itself by method name every 5 to 10 seconds, so renaming the method breaks
        // the loop.
        Invoke("ShowTongue", UnityEngine.Random.Range(5f, 10f));
    }



    /// <summary>
    /// Starts true so the wait loop in StartLoading passes at once when neither cloud-login branch
    /// runs. Each branch sets it false before its asynchronous call, and a callback sets it back to
    /// true.
    /// </summary>
    private bool isDoneLoading = true;
    /// <summary>
    /// Cleared only by the consent callback in LoadPrivacyCoroutine; LoadGameSettingsCoroutine
    /// declares its own local of the same name.
    /// </summary>
    private bool isWaitingForResponse = true;

    private IEnumerator StartLoading() {
        float StartTime = Time.time;
        
        yield return new WaitForSeconds(0.1f);
        loadingText.GetComponent<tk2dLocalizedFont>().LocalizeAsset();
        loadingText.gameObject.SetActive(true);

        SaveGameSystem.Instance.CurrentGameDataVersion = MonoSingleton<GameVersion>.Instance.GetSaveVersionNumber();
		APCPAgent.Instance.initClient();
	
		
		// Consent must be settled before the agent connects on the next line.
		yield return StartCoroutine(LoadPrivacyCoroutine());
		APCPAgent.Instance.connect(null);

        int currentStep = 0;
        ParallelCoroutine parallelCoroutine = new ParallelCoroutine(this);
        // Each completed step adds 0.05, so after three steps the bar shows 15%.
        parallelCoroutine.OnStepComplete += () => UpdateLoadingBar(++currentStep * 0.05f);
        parallelCoroutine.AddCoroutine(LoadAudioCoroutine());
        parallelCoroutine.AddCoroutine(LoginGameServiceCoroutine());
        parallelCoroutine.AddCoroutine(LoadGameSettingsCoroutine());
        parallelCoroutine.Start();
        yield return parallelCoroutine;

        GameAnalyticsSDK.GameAnalytics.Initialize();
        yield return null;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Loading:LoadStart", 1f);

        bool loginCloud = MonoSingleton<CloudSaveManager>.Instance.IsUserLoggedIn;
        Debug.Log(loginCloud);
        UpdateLoadingBar(0.17f);
        // Three paths: an existing cloud login checks cloud data against the local save, an
        // existing game-service login signs in to cloud save, and otherwise loading goes straight
        // on.
        if (MonoSingleton<CloudSaveManager>.Instance.IsUserLoggedIn) {
            UpdateLoadingBar(0.18f);
            userIDText.SetText(MonoSingleton<CloudSaveManager>.Instance.UserId, true);
            isDoneLoading = false;
            MonoSingleton<CloudSaveManager>.Instance.CheckCloudData(SaveGameSystem.Instance.GetSaveData(), (result) => {
                UpdateLoadingBar(0.19f);
                switch (result) {
                    case CloudSaveManager.CloudResult.SUCCESS:
                    case CloudSaveManager.CloudResult.REQUIRE_RESTART:
                        MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = true;
                        isDoneLoading = true;
                        break;
                    // For this result the player is logged out and the local save is cleared. A
                    // game-service login is then tried again, and LoginCompleteCallback ends the
                    // wait.
                    case CloudSaveManager.CloudResult.ACCOUNT_INVALID_MERGED:
                        UpdateLoadingBar(0.2f);
                        MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = false;
                        MonoSingleton<CloudSaveManager>.Instance.Logout((logoutResult) => {
                            UpdateLoadingBar(0.21f);
                            if (logoutResult == CloudSaveManager.CloudResult.SUCCESS) {
                                SaveGameSystem.Instance.ClearSaveData();
                                if (GameAgent.Instance.isLogined() && GameAgent.Instance.getAccountId() != string.Empty) {
                                    UpdateLoadingBar(0.22f);
                                    MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = false;
                                    MonoSingleton<CloudSaveManager>.Instance.LoginWithGameService(LoginCompleteCallback);
                                } else {
                                    isDoneLoading = true;
                                }
                            } else {
                                isDoneLoading = true;
                            }
                        });
                        break;
                    default:
                        MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = false;
                        isDoneLoading = true;
                        break;
                }
            });
        } else if (GameAgent.Instance.isLogined() && GameAgent.Instance.getAccountId() != string.Empty) {
            UpdateLoadingBar(0.23f);
            isDoneLoading = false;
            MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = false;
            MonoSingleton<CloudSaveManager>.Instance.LoginWithGameService(LoginCompleteCallback);
        }
        
        
        while(!isDoneLoading) {
            yield return null;
        }
        UpdateLoadingBar(0.25f);
        // On failure the sequence stops here behind a blocking update dialog, and the bar never
        // passes 25%.
        bool success = SaveGameSystem.Instance.LoadGame();
        if(!success) {
            
            PluginAgent.Instance.callDialogBox(Language.Get("ui_dialog_update_title", "Game"), Language.Get("ui_dialog_update_message", "Game"), Language.Get("ui_text_ok", "Game"), () => {
                Application.OpenURL("market://details?id=com.evmevan.crabwar");
                Application.Quit();
            }, false);
            yield break;
        }
        // Additive loading keeps this scene and its camera loaded next to Main.
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Main", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        while(!async.isDone) {
            yield return null;
        }
        UpdateLoadingBar(0.4f);
        // From here GameManager reports progress through UpdateLoadingBar; this method then sets
        // 99% and, after the minimum time, 100%.
        yield return StartCoroutine(GameManager.Instance.StartLoad(UpdateLoadingBar));
        
        APCPAgent.Instance.showInterstitial("announcement", null);
        UpdateLoadingBar(0.99f);
        while(StartTime + minimumLoadingTime > Time.time) {
            yield return null;
        }
        ShowTongue();
        yield return new WaitForSeconds(0.1f);
        UpdateLoadingBar(1f);
        canStartGame = true;
        loadingText.SetText(Language.Get("ui_text_touchscreen", "Game"), true);
        
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Loading:LoadComplete", 1f);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Loading:LoadTime", Time.time - StartTime);
    }

    /// <summary>
    /// Unblocks the wait loop in StartLoading whatever the result. Cloud save is enabled only on
    /// SUCCESS or REQUIRE_RESTART.
    /// </summary>
    private void LoginCompleteCallback(CloudSaveManager.CloudResult result)
    {
        isDoneLoading = true;
        userIDText.SetText(MonoSingleton<CloudSaveManager>.Instance.UserId, true);
        switch (result) {
            case CloudSaveManager.CloudResult.SUCCESS:
            case CloudSaveManager.CloudResult.REQUIRE_RESTART:
                MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = true;
                break;
            default:
                MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled = false;
                break;
        }
    }

    /// <summary>
    /// Out-of-range input is clamped, then the bar sprite is clipped to that width. The text is
    /// written to loadingText, not loadingBarText; for example 0.25 shows the localized loading
    /// word followed by "25%".
    /// </summary>
    private void UpdateLoadingBar(float ratio) {
        ratio = Mathf.Clamp01(ratio);
        loadingBarSprite.clipTopRight = new Vector2(ratio, 1);
        string text = string.Format("{0} {1}", Language.Get("ui_text_loading", "Game"), ratio.ToString("0%"));
        loadingText.SetText(text, true);
    }

    /// <summary>
    /// If audio is already ready this returns on its first step. Otherwise it waits for the load
    /// callback, which starts the intro music and switches to the loop track 15 seconds later,
    /// timed without regard to time scale.
    /// </summary>
    private IEnumerator LoadAudioCoroutine() {
        bool isAudioDoneLoading = false;
        if (!MonoSingleton<AudioManager>.Instance.IsAudioManagerReady) {
            isAudioDoneLoading = false;
            MonoSingleton<AudioManager>.Instance.startLoadData(() => {
                isAudioDoneLoading = true;
                MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.BGM_INTRO, 0f, 0f, true);
                DOVirtual.DelayedCall(15f, () => MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.BGM_LOOP, 0f, 0f, false), true);
            });
        }
        else {
            isAudioDoneLoading = true;
        }
        while (!isAudioDoneLoading) yield return null;
    }
    
    /// <summary>
    /// Waits for the connect callback or 10 seconds, whichever comes first, so a service that never
    /// answers can't stall the parallel stage. One frame passes between client setup and
    /// connecting.
    /// </summary>
    private IEnumerator LoginGameServiceCoroutine() {
        bool isWaitingCallback = true;
        GameAgent.createInstanceIfNeed();
        GameAgent.Instance.setupClient();
        yield return null;
        GameAgent.Instance.connect((code) => {
            isWaitingCallback = false;
        }, false);
        Timeout gameAgentConnectTimeout = TimeoutHelper.CreateTimeout(10f);
        while(!gameAgentConnectTimeout.HasReached && isWaitingCallback) yield return null;
    }

    private IEnumerator LoadGameSettingsCoroutine() {
        yield return StartCoroutine(MonoSingleton<GameSettings>.Instance.LoadSettingsCoroutine(null));
        if (MonoSingleton<GameSettings>.Instance.IsLoaded) {
            // If this build is below the required minimum version, a blocking update dialog is
            // shown. The yield break ends only this coroutine.
            if (MonoSingleton<GameSettings>.Instance.MinimumVersion > MonoSingleton<GameVersion>.Instance.GetVersionCode()) {
                PluginAgent.Instance.callDialogBox(Language.Get("ui_dialog_update_title", "Game"), Language.Get("ui_dialog_update_message", "Game"), Language.Get("ui_text_ok", "Game"), () => {
                    Application.OpenURL("market://details?id=com.evmevan.crabwar");
                    Application.Quit();
                }, false);
                yield break;
            } else if (MonoSingleton<GameSettings>.Instance.CurrentVersion > MonoSingleton<GameVersion>.Instance.GetVersionCode()) {
                bool isWaitingForResponse = true;
                newVersionPopUp.ShowPopUp(() => {
                    Application.OpenURL("market://details?id=com.evmevan.crabwar");
                    newVersionPopUp.HidePopUp(false);
                    isWaitingForResponse = false;
                }, () => {
                    isWaitingForResponse = false;
                });
                while (isWaitingForResponse) yield return null;
            }
        }
    }

    private IEnumerator LoadPrivacyCoroutine() {
	
		isWaitingForResponse = true;
        
        // A consent value stored under the old key is passed to the agent once and then deleted,
        // so later launches skip this step.
        if(PlayerPrefs.HasKey("PrivacyPolicy")) {
            APCPAgent.Instance.setConsent(PlayerPrefs.GetInt("PrivacyPolicy", 0) > 0);
            PlayerPrefs.DeleteKey("PrivacyPolicy");
		}
		
        APCPAgent.Instance.showConsent("http://evmevan.com/index.php/contact-us/privacy-policy", (result) => {
            isWaitingForResponse = false;
        });
        
        while(isWaitingForResponse) yield return null;
	}
	
	/// <summary>
	/// Waits the given delay, then runs the action unless it is null.
	/// </summary>
	private IEnumerator DelayedCallback(float delay, Action action) {
        yield return new WaitForSeconds(delay);
        if (action != null) action();
    }
}
