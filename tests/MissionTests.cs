using System;
using Xunit;
using Mission = MissionManager.Mission;
using Objective = MissionManager.Objective;

public class MissionTests : GameTest
{
    private static MissionData Data(Objective objective, params int[] targets)
    {
        return new MissionData { objective = objective, targets = targets, rewards = new RewardItemData[3] };
    }

    private static Mission Track(MissionManager missions, Objective objective)
    {
        var mission = new Mission(Data(objective, 100));
        missions.RegisterMission(mission);
        return mission;
    }

    [Fact]
    public void TapsFairiesDepthAndCrabUpgradesCountTowardTheirObjectives()
    {
        var missions = StartGame();
        var clicks = Track(missions, Objective.Clicks);
        var eventFairies = Track(missions, Objective.EventFairyActivated);
        var fragments = Track(missions, Objective.FairyFragments);
        var fairies = Track(missions, Objective.FairyActivated);
        var collected = Track(missions, Objective.FairiesCollected);
        var depth = Track(missions, Objective.DepthAdvanced);
        var crab = Track(missions, Objective.CrabLevelUpgraded);

        Tap();
        MonoSingleton<FairyManager>.Instance.ActivateFairy(new Fairy { type = Fairy.Type.Event });
        MonoSingleton<FairyManager>.Instance.ActivateFairy(new Fairy { type = Fairy.Type.Normal });
        PlayerSystem.Instance.AdvanceDepth(7);
        PlayerCreatureSystem.Instance.UpgradeCrab(3);

        Assert.Equal(1, clicks.CurrentProgress);
        Assert.Equal(new[] { 1, 1, 2, 2 }, new[] { eventFairies.CurrentProgress, fragments.CurrentProgress, fairies.CurrentProgress, collected.CurrentProgress });
        Assert.Equal(1, missions.EventMission.CurrentProgress);
        Assert.Equal(7, depth.CurrentProgress);
        Assert.Equal(3, crab.CurrentProgress);
    }

    [Fact]
    public void CoopMonstersCountOnlyWhileTheirEventsAreActive()
    {
        var missions = StartGame();
        var fragments = Track(missions, Objective.CoopFragments);
        var coop = MonoSingleton<CoopGameManager>.Instance;
        var events = MonoSingleton<EventsManager>.Instance;
        var boss = new Monster { type = Monster.Type.CoopBoss };

        coop.KillCoopMonster(boss);
        Assert.Equal(0, fragments.CurrentProgress);

        events.StartEvent("EASTER2018_COOPMONSTER", DateTime.Now.AddDays(1));
        coop.KillCoopMonster(boss);
        coop.KillCoopMonster(new Monster { type = Monster.Type.CoopNormal });
        coop.KillCoopMonster(new Monster { type = Monster.Type.Normal });
        Assert.Equal(3, fragments.CurrentProgress);
        Assert.Equal(0, missions.CoopEventMission.CurrentProgress);
        Assert.Equal(0, missions.Coop2EventMission.CurrentProgress);

        events.StartEvent("EASTER2018_COOP", DateTime.Now.AddDays(1));
        events.StartEvent("CNY2018_COOP2", DateTime.Now.AddDays(-1));
        coop.KillCoopMonster(boss);
        Assert.Equal(2, missions.CoopEventMission.CurrentProgress);
        Assert.Equal(0, missions.Coop2EventMission.CurrentProgress);
    }

    [Fact]
    public void ProgressStopsAtTheTargetUnlessItRollsOver()
    {
        var mission = new Mission(Data(Objective.Clicks, 5));
        var rollover = new Mission(Data(Objective.Clicks, 5));
        rollover.Data.isRolloverProgress = true;
        foreach (var m in new[] { mission, rollover })
        {
            m.IncreaseProgress(4);
            m.IncreaseProgress(3);
            m.IncreaseProgress(3);
        }
        Assert.Equal(7, mission.CurrentProgress);
        Assert.Equal(1f, mission.ProgressRatio);
        Assert.Equal(10, rollover.CurrentProgress);
    }

    [Fact]
    public void CompletingARepeatingRoundPicksTheNextTargetAndKeepsOnlyARolledOverSurplus()
    {
        var data = Data(Objective.Clicks, 10, 20);
        data.isRepeatable = data.isClearProgressWhenRepeating = data.isRolloverProgress = true;
        var mission = new Mission(data);
        mission.IncreaseProgress(13);
        mission.Complete();
        Assert.Equal(new[] { 1, 3, 20 }, new[] { mission.CompletedRounds, mission.CurrentProgress, mission.Target });

        data.isRolloverProgress = false;
        mission.IncreaseProgress(30);
        mission.Complete();
        Assert.Equal(new[] { 2, 0, 20 }, new[] { mission.CompletedRounds, mission.CurrentProgress, mission.Target });

        var once = new Mission(Data(Objective.Clicks, 10, 20));
        once.IncreaseProgress(12);
        once.Complete();
        Assert.Equal(new[] { 1, 12, 10 }, new[] { once.CompletedRounds, once.CurrentProgress, once.Target });
    }

    [Fact]
    public void MaximumCompletionsEndsTheMission()
    {
        var data = Data(Objective.Clicks, 10);
        data.isRepeatable = data.isClearProgressWhenRepeating = true;
        data.maximumCompletions = 1;
        var mission = new Mission(data);
        mission.IncreaseProgress(10);
        mission.Complete();
        mission.IncreaseProgress(4);
        mission.Complete();
        Assert.True(mission.IsMissionComplete);
        Assert.Equal(1, mission.CompletedRounds);
        Assert.Equal(0, mission.CurrentProgress);
    }

    [Fact]
    public void EachRewardIndexCompletesOnce()
    {
        var mission = new Mission(Data(Objective.Clicks, 10, 20, 30));
        mission.Complete(1);
        mission.Complete(1);
        mission.Complete(3);
        Assert.Equal(1, mission.CompletedRounds);
        Assert.Equal(20, mission.Target);
        Assert.Equal(new[] { false, true, false }, mission.RewardsClaimed);
    }

    [Fact]
    public void TheTournamentMissionIsTheDatesAndProgressesOnlyWhileThePlayerIsInTheTournament()
    {
        var missions = StartGame();
        var date = new DateTime(2026, 12, 13);
        missions.CreateTournamentMission(date);
        var mission = missions.TournamentMission;
        missions.TriggerMissionObjective(mission.MissionObjective);
        Assert.Equal(0, mission.CurrentProgress);
        missions.RemoveTournamentMission();

        var tournament = MonoSingleton<TournamentManager>.Instance;
        tournament.JoinTournament(date);
        Assert.Equal(mission.Id, missions.TournamentMission.Id);
        mission = missions.TournamentMission;
        missions.TriggerMissionObjective(mission.MissionObjective, 2);
        Assert.Equal(2, mission.CurrentProgress);

        var popUpObject = new UnityEngine.GameObject("TournamentMissionPopUp");
        popUpObject.SetActive(false);
        var popUp = popUpObject.AddComponent<TournamentMissionPopUp>();
        popUp.missionProgressBar = popUpObject.AddComponent<tk2dUIProgressBar>();
        popUp.ShowPopUp();
        Assert.Equal(mission.ProgressRatio, popUp.missionProgressBar.Value);
        Assert.True(popUp.missionProgressBar.Value > 0);

        tournament.EndTournament();
        missions.TriggerMissionObjective(mission.MissionObjective);
        Assert.Equal(2, mission.CurrentProgress);

        tournament.JoinTournament(date);
        missions.RemoveTournamentMission();
        missions.TriggerMissionObjective(mission.MissionObjective);
        Assert.Equal(2, mission.CurrentProgress);
        Assert.Null(missions.TournamentMission);
    }
}
