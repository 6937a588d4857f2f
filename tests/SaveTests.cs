/*
 * Tests that mission state survives a restart through the JSON save stored in PlayerPrefs,
 * including saves written at older version numbers. StartWithSave writes a save before StartGame
 * runs, so the game loads it at startup; Saved builds one mission's saved record. UnityHost.Reset
 * between two starts in one test stands for a fresh launch.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SaveGameSystems;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    private MissionManager StartWithSave(int version, object missionSave)
    {
        // The mission data is serialized on its own and stored as a string under "Mission", so the
        // outer JSON holds JSON text. Anonymous objects let a test write only the fields it needs.
        var save = new { Version = version, Data = new Dictionary<string, string> { { "Mission", JsonConvert.SerializeObject(missionSave) } } };
        // This must be written before StartGame, because the save is read when the game starts.
        PlayerPrefs.SetString("SaveGame", JsonConvert.SerializeObject(save));
        return StartGame();
    }

    /// <summary>
    /// For example, Saved(4, 10, 1, 0, 2) gives Id 4, Progress 10, Completed 1 and ClaimedRewards
    /// [0, 2].
    /// </summary>
    private static MissionSaveData Saved(int id, int progress, int completed = 0, params int[] claimed)
    {
        return new MissionSaveData { Id = id, Progress = progress, Completed = completed, ClaimedRewards = new List<int>(claimed) };
    }

    [Fact]
    public void MissionsComeBackAfterARestart()
    {
        var missions = StartGame();
        MonoSingleton<AdManager>.Instance.CompleteVideoAd("shop");
        missions.Coop2EventMission.Complete(1);
        MonoSingleton<TournamentManager>.Instance.JoinTournament(new System.DateTime(2026, 12, 13));
        missions.TriggerMissionObjective(missions.TournamentMission.MissionObjective, 4);
        // The two taps are expected to come back as progress 2 on the first idol sub-mission.
        Tap();
        Tap();
        int tournamentId = missions.TournamentMission.Id;
        // The host is paused before the reset, and every assertion below expects the state set
        // above to survive the reset.
        UnityHost.Pause(true);

        UnityHost.Reset();
        missions = StartGame();
        Assert.Equal(1, missions.WatchAdMission.CurrentProgress);
        Assert.True(missions.Coop2EventMission.RewardsClaimed[1]);
        Assert.Equal(1, missions.Coop2EventMission.CompletedRounds);
        Assert.Equal(tournamentId, missions.TournamentMission.Id);
        Assert.Equal(4, missions.TournamentMission.CurrentProgress);
        Assert.Equal(2, missions.goldenRayIdolQuest.MissionList[0].CurrentProgress);
    }

    [Fact]
    public void Version19And20SavesLoad()
    {
        // In the version 19 save, the saved Event progress of 6 is expected to load as 0.
        var missions = StartWithSave(19, new { WatchAd = Saved(1, 2, 1), Event = Saved(2, 6) });
        Assert.Equal(new[] { 2, 1, 0 }, new[] { missions.WatchAdMission.CurrentProgress, missions.WatchAdMission.CompletedRounds, missions.EventMission.CurrentProgress });

        UnityHost.Reset();
        // CoopEvent is saved with 2 completed rounds but is expected to load with 0.
        missions = StartWithSave(20, new { WatchAd = Saved(1, 2), Tournament = Saved(1002, 3), CoopEvent = Saved(3, 30, 2) });
        Assert.Equal(2, missions.WatchAdMission.CurrentProgress);
        Assert.Equal(3, missions.TournamentMission.CurrentProgress);
        Assert.Equal(0, missions.CoopEventMission.CompletedRounds);
    }

    /// <summary>
    /// Every row loads the same save. At 37, Coop2 rounds go from 1 to 2. Event progress is cleared
    /// below 41, and CoopEvent progress is cleared below 42.
    /// </summary>
    [Theory]
    [InlineData(37, 0, 2, 0)]
    [InlineData(39, 0, 1, 0)]
    [InlineData(41, 6, 1, 0)]
    [InlineData(42, 6, 1, 40)]
    public void OlderSavesAreMigrated(int version, int eventProgress, int coop2Rounds, int coopProgress)
    {
        var missions = StartWithSave(version, new MissionManagerSaveData
        {
            WatchAd = Saved(1, 0),
            Event = Saved(2, 6),
            CoopEvent = Saved(3, 40, 2, 0),
            Coop2Event = Saved(4, 10, 1, 0, 2)
        });
        Assert.Equal(eventProgress, missions.EventMission.CurrentProgress);
        Assert.Equal(coop2Rounds, missions.Coop2EventMission.CompletedRounds);
        Assert.Equal(coopProgress, missions.CoopEventMission.CurrentProgress);
        // Rounds are cleared together with progress, and are kept at 2 only when progress 40 is
        // kept.
        Assert.Equal(coopProgress == 0 ? 0 : 2, missions.CoopEventMission.CompletedRounds);
    }

    [Fact]
    public void ASavedTournamentIsRestoredByIdAndIdolQuestsByPosition()
    {
        var idolQuest = new IdolQuestSaveData { MainMission = Saved(100, 1), SubMissions = new[] { Saved(101, 5), Saved(102, 7) } };
        // The idol sub-missions are saved with ids 101 and 102 and should map, in order, to
        // MissionList[0] and [1].
        var missions = StartWithSave(42, new { WatchAd = Saved(1, 0), Event = Saved(2, 0), CoopEvent = Saved(3, 0), Tournament = Saved(1003, 2), GoldenRayIdolMission = idolQuest });
        Assert.Equal(1003, missions.TournamentMission.Id);
        Assert.Equal(2, missions.TournamentMission.CurrentProgress);
        Assert.Equal(new[] { 1, 5, 7 }, new[] { missions.goldenRayIdolQuest.MainMission.CurrentProgress, missions.goldenRayIdolQuest.MissionList[0].CurrentProgress, missions.goldenRayIdolQuest.MissionList[1].CurrentProgress });

        UnityHost.Reset();
        // When the saved tournament id is not recognized, no tournament mission is restored.
        missions = StartWithSave(42, new { WatchAd = Saved(1, 0), Event = Saved(2, 0), CoopEvent = Saved(3, 0), Tournament = Saved(9999, 2) });
        Assert.Null(missions.TournamentMission);
    }
}
