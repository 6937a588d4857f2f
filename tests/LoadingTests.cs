using Evmevan.APCP;
using UnityEngine;
using Xunit;

public class LoadingTests : GameTest
{
    private const string StoreUrl = "market://details?id=com.evmevan.crabwar";

    [Fact]
    public void LoadsToTheTouchScreenAndTheTapStartsTheGame()
    {
        loading = Scenes.BuildLoading();
        Assert.Equal("Loading 0%", loading.loadingText.text);
        Assert.Equal("v1.5.2", loading.versionText.text);
        UnityHost.Run(2f);
        Tap();
        Assert.False(GameManager.Instance.IsGameStarted);

        Assert.True(UnityHost.RunUntil(() => loading.loadingText.text == "Touch the screen to start", 10f));
        Assert.True(Time.time >= loading.minimumLoadingTime);
        Assert.Equal(1f, loading.loadingBarSprite.clipTopRight.x);
        Assert.Equal("announcement", APCPAgent.Instance.LastInterstitial);
        Assert.Equal(Music.BGM_INTRO, MonoSingleton<AudioManager>.Instance.CurrentMusic);
        var camera = loading.loadingCamera;
        Tap();
        Assert.True(GameManager.Instance.IsGameStarted);
        Assert.True(loading == null && camera == null);

        UnityHost.Run(10f);
        Assert.Equal(Music.BGM_LOOP, MonoSingleton<AudioManager>.Instance.CurrentMusic);
    }

    [Fact]
    public void TapsAreIgnoredWhileTheNewVersionPopUpIsOpenUntilItsCancelButtonHidesIt()
    {
        Assert.True(LoadToTouchScreen());
        bool cancelled = false;
        loading.newVersionPopUp.ShowPopUp(() => { }, () => cancelled = true);
        Tap();
        Assert.False(GameManager.Instance.IsGameStarted);
        loading.newVersionPopUp.OnCancelButtonClick();
        Assert.True(cancelled && !loading.newVersionPopUp.gameObject.activeSelf);
        Tap();
        Assert.True(GameManager.Instance.IsGameStarted);
    }

    [Fact]
    public void AMinimumVersionAboveTheGameShowsTheUpdateDialogWhoseButtonOpensTheStoreAndQuits()
    {
        Cloud("getGameSettings", new { minimumVersion = 153, currentVersion = 153 });
        loading = Scenes.BuildLoading();
        Assert.True(UnityHost.RunUntil(() => PluginAgent.Instance.DialogTitle != null, 5f));
        Assert.Equal("Update required", PluginAgent.Instance.DialogTitle);
        Assert.False(loading.newVersionPopUp.gameObject.activeSelf);

        PluginAgent.Instance.PressDialogButton();
        Assert.Equal(StoreUrl, Application.OpenedURL);
        Assert.True(UnityHost.HasQuit);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ACurrentVersionAboveTheGameShowsThePopUpAndEitherButtonLetsLoadingGoOn(bool pressOk)
    {
        Cloud("getGameSettings", new { minimumVersion = 100, currentVersion = 153 });
        loading = Scenes.BuildLoading();
        var popUp = loading.newVersionPopUp;
        Assert.True(UnityHost.RunUntil(() => popUp.gameObject.activeSelf, 5f));
        UnityHost.Run(3f);
        Assert.Equal("Loading 10%", loading.loadingText.text);

        if (pressOk)
        {
            popUp.OnOkButtonClick();
        }
        else
        {
            popUp.OnCancelButtonClick();
        }
        Assert.False(popUp.gameObject.activeSelf);
        Assert.Equal(pressOk ? StoreUrl : null, Application.OpenedURL);
        Assert.True(UnityHost.RunUntil(() => loading.loadingText.text == "Touch the screen to start", 10f));
    }

    [Fact]
    public void AStoredPrivacyChoiceIsGivenAsConsentOnceAndDeleted()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        Assert.True(LoadToTouchScreen());
        Assert.True(APCPAgent.Instance.Consent);
        Assert.False(PlayerPrefs.HasKey("PrivacyPolicy"));
    }

    [Theory]
    [InlineData("SUCCESS", true)]
    [InlineData("REQUIRE_RESTART", true)]
    [InlineData(null, false)]
    public void ACloudSaveUserHasCloudSaveEnabledOnlyWhenTheCloudCheckSucceeds(string checkResult, bool enabled)
    {
        PlayerPrefs.SetString("CloudSaveUserId", "user-1");
        Cloud("checkCloudData", checkResult);
        Assert.True(LoadToTouchScreen());
        Assert.Equal("user-1", loading.userIDText.text);
        Assert.Equal(enabled, MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled);
    }

    [Fact]
    public void AMergedCloudAccountIsLoggedOutLosesTheLocalSaveAndSignsInAgainThroughTheGameService()
    {
        PlayerPrefs.SetString("CloudSaveUserId", "merged-user");
        PlayerPrefs.SetString("SaveGame", "{\"Version\":42,\"Data\":{\"Mission\":\"{\\\"WatchAd\\\":{\\\"Progress\\\":2}}\"}}");
        Cloud("checkCloudData", "ACCOUNT_INVALID_MERGED");
        GameAgent.Account = "player-1";
        Assert.True(LoadToTouchScreen());
        Assert.Equal("cloud-user", loading.userIDText.text);
        Assert.True(MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled);
        Assert.Equal(0, Scenes.Missions.WatchAdMission.CurrentProgress);
    }

    [Fact]
    public void AGameServiceUserSignsInToCloudSave()
    {
        GameAgent.Account = "player-1";
        Assert.True(LoadToTouchScreen());
        Assert.Equal("cloud-user", MonoSingleton<CloudSaveManager>.Instance.UserId);
        Assert.Equal("cloud-user", loading.userIDText.text);
        Assert.True(MonoSingleton<CloudSaveManager>.Instance.IsCloudSaveEnabled);
    }

    [Fact]
    public void ASaveFromANewerVersionShowsTheUpdateDialogAndLoadingStops()
    {
        PlayerPrefs.SetString("SaveGame", "{\"Version\":43,\"Data\":{}}");
        Assert.False(LoadToTouchScreen());
        Assert.Equal("Update required", PluginAgent.Instance.DialogTitle);
        Assert.Equal("Loading 25%", loading.loadingText.text);
        PluginAgent.Instance.PressDialogButton();
        Assert.True(UnityHost.HasQuit);
    }
}
