/*
 * Tracks progress toward the game's missions and saves and restores it. Gameplay systems raise
 * events that Load turns into objective triggers with a count. TriggerMissionObjective broadcasts
 * each trigger through one multicast event to every registered Mission, and each Mission keeps
 * only triggers that match its own objective. A Mission picks its target from a list by how many
 * rounds it has completed, and an optional delegate decides whether it may progress at the moment.
 * GetSaveGameData and LoadSaveGameData convert the fixed missions, the optional tournament mission
 * and three idol quests to JSON and back, and older save versions are migrated before progress is
 * applied.
 */
using System;
using System.Collections.Generic;
using SaveGameSystems;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using SimpleUi;
using UnityEngine.Serialization;

/// <summary>
/// Singleton that owns the fixed missions and the optional tournament mission, and implements the
/// save handler registered under the "Mission" key at the end of Load.
/// </summary>
public class MissionManager : MonoSingleton<MissionManager>, ISaveGameDataHandler
{
    public enum Objective
    {
        AdsWatched,
        EventFairyActivated,
        Clicks,
        FairyActivated,
        CoopFragments,
        Coop2Fragments,
        FairyFragments,
        DepthAdvanced,
        AbilitiesUsed,
        CrabLevelUpgraded,
        QueenSpawnUnlocked,
        FairiesCollected,
        ReptilesKilled,
        EcdysisDone,
        EnterCoopMode,
        GoldenRayFragments, 
        BurrowerCrabFragments,
        MiniCrabFragments
    }

    /// <summary>
    /// Missions currently subscribed to objective triggers; RegisterMission checks this list so a
    /// mission's handler is never attached twice.
    /// </summary>
    private List<Mission> allMissions = new List<Mission>();

    /// <summary>
    /// One mission instance built from shared MissionData. Progress, the current target and the
    /// completed round count are per instance; a round is counted only when Complete or
    /// Complete(int) is called, not when progress reaches the target.
    /// </summary>
    public class Mission
    {
        public event Action OnTargetComplete;
        public event Action OnProgressChange;
        
        public int Id
        {
            get { return missionData.id; }
        }

        public Objective MissionObjective
        {
            get { return missionData.objective; }
        }

        public float TargetModifier
        {
            get { return targetModifier; }
        }

        public int CurrentProgress
        {
            get { return currentProgress; }
        }

        public int Target
        {
            get { return currentTarget; }
        }

        public RewardItemData[] Rewards
        {
            get { return missionData.rewards; }
        }

        public MissionData Data
        {
            get { return missionData; }
        }

        public bool IsActive
        {
            // With no delegate set the mission is always active; the coop and tournament missions
            // get delegates, so they count progress only while their event or tournament condition
            // holds.
            get { return activeDelegate != null ? activeDelegate() : true; }
        }

        public bool IsTargetComplete
        {
            get { return CurrentProgress >= Target; }
        }

        public float ProgressRatio
        {
            get
            {
                // For example, progress 3 with target 10 gives 0.3, and progress 12 gives 1.2,
                // which is clamped to 1.
                return UnityEngine.Mathf.Clamp01(CurrentProgress/(float) Target);
            }
        }

        public bool IsRepeatable
        {
            get { return missionData.isRepeatable; }
        }

        public bool IsRolloverProgress
        {
            get { return missionData.isRolloverProgress; }
        }

        public bool IsClearProgressWhenRepeating
        {
            get { return missionData.isClearProgressWhenRepeating; }
        }

        public int CompletedRounds
        {
            get { return completedRounds; }
        }

        public bool IsMissionComplete
        {
            // A maximumCompletions of 0 means unlimited rounds, so this stays false; with a
            // maximum of 3 it turns true once three rounds are completed.
            get { return (completedRounds >= missionData.maximumCompletions && missionData.maximumCompletions > 0); }
        }

        /// <summary>
        /// Starts at 1 for new missions and is restored from save data; it is saved and loaded but
        /// not applied to any target in this class.
        /// </summary>
        private float targetModifier;
        /// <summary>
        /// Progress, target and round count are held as ObscuredInt, which is read and written like
        /// an int.
        /// </summary>
        private ObscuredInt currentProgress;
        private ObscuredInt currentTarget;
        private ObscuredInt completedRounds;
        private Func<bool> activeDelegate;
        /// <summary>
        /// One flag per entry in the mission's rewards, set by Complete(int) and restored from
        /// saved reward indices.
        /// </summary>
        private bool[] rewardsClaimed = new bool[0];
        public bool[] RewardsClaimed
        {
            get { return rewardsClaimed; }
        }

        public int FinalTarget{
            // The target of the last round, which repeats once completed rounds pass the end of
            // the targets list.
            get{ return Data.targets[Data.targets.Length-1];}
        }

        protected MissionData missionData;

        public Mission(MissionData data, MissionSaveData saveData = null)
        {
            missionData = data;
            // The claim flags are allocated before any save data is applied, so
            // SetProgress(saveData) can mark saved indices in an array of the right length.
            rewardsClaimed = new bool[data.rewards.Length];
            for (int i = 0; i < rewardsClaimed.Length; i++) {
                rewardsClaimed[i] = false;
            }
            if (saveData == null)
            {
                targetModifier = 1;
                // A new mission starts on its first-round target with no rounds completed.
                currentTarget = missionData.targets[0];
                completedRounds = 0;
                SetProgress(0);    
            }
            else
            {
                // SetProgress(saveData) restores the round count, the target, the reward claims
                // and the progress.
                targetModifier = saveData.Modifier;
                SetProgress(saveData);
            }
        }

        public void MissionObjectiveTriggeredHandler(Objective missionObjective, int objectiveCount)
        {
            if (MissionObjective == missionObjective)
            {
                IncreaseProgress(objectiveCount);
            }
        }

        /// <summary>
        /// Does nothing when saveData is null, so a missing save entry leaves the mission as it
        /// was.
        /// </summary>
        public void SetProgress(MissionSaveData saveData)
        {
            if (saveData != null)
            {
                this.completedRounds = saveData.Completed;
                // The target is indexed by the round count clamped to the list; with targets [5,
                // 10, 20], 1 round gives 10 and 7 rounds give 20.
                currentTarget = missionData.targets[UnityEngine.Mathf.Clamp( completedRounds, 0, missionData.targets.Length-1)];
                if(saveData.ClaimedRewards != null)
                {
                    for (int i = 0; i < saveData.ClaimedRewards.Count; i++)
                    {
                        // Saved indices that fall outside the rewards array are skipped instead of
                        // throwing.
                        if (rewardsClaimed.HasIndex(saveData.ClaimedRewards[i]))
                        {
                            rewardsClaimed[saveData.ClaimedRewards[i]] = true;
                        }
                    }
                }
                
                // Progress is set last so the target-complete check inside SetProgress compares
                // against the restored target.
                SetProgress(saveData.Progress);
            }
        }

        /// <summary>
        /// Every assignment re-checks the target, so OnTargetComplete can fire again on later
        /// increases, on load and after ClearProgress, whenever progress is at or above the target.
        /// </summary>
        private void SetProgress(int progress)
        {
            currentProgress = progress;
            if (IsTargetComplete && OnTargetComplete != null)
            {
                OnTargetComplete();
            }
        }

        public void IncreaseProgress(int increase)
        {
            // Once the target is reached, further progress is ignored unless the mission rolls its
            // surplus over into the next round.
            if (!IsTargetComplete || IsRolloverProgress)
            {
                // Inactive missions and missions that have used up all their rounds do not count
                // progress.
                if (IsActive && !IsMissionComplete)
                {
                    SetProgress(currentProgress + increase);
                    if (OnProgressChange != null)
                    {
                        OnProgressChange();
                    }
                }
            }
        }

        public void SetActiveDelegate(Func<bool> activeDelegate)
        {
            this.activeDelegate = activeDelegate;
        }

        public void ClearProgress()
        {
            // Rollover keeps the surplus: progress 12 against target 10 leaves 2 for the next
            // round. Otherwise progress drops to 0.
            if (IsRolloverProgress)
            {
                SetProgress(currentProgress - Target);
            }
            else
            {
                SetProgress(0);
            }
        }

        public void Complete()
        {
            // The round is counted only if rounds remain, where a maximum of 0 means unlimited.
            if ((completedRounds < missionData.maximumCompletions || missionData.maximumCompletions == 0))
            {
                completedRounds++;
                   if(IsRepeatable)
                    {
                        if (IsClearProgressWhenRepeating)
                        {
                            // Progress is cleared before the target moves on, so a rollover
                            // subtracts the target of the round just finished, not the next one.
                            ClearProgress();
                        }

                        currentTarget = missionData.targets[UnityEngine.Mathf.Clamp( completedRounds, 0, missionData.targets.Length-1)];
                    }
            }
        }

        /// <summary>
        /// Counts one round per reward index claimed for the first time. Indices outside the array
        /// and ones already claimed change nothing, and this overload does not check
        /// maximumCompletions or touch progress.
        /// </summary>
        public void Complete(int rewardIndex)
        {
            if (rewardsClaimed.HasIndex(rewardIndex))
            {
                if (!rewardsClaimed[rewardIndex])
                {
                    rewardsClaimed[rewardIndex] = true;
                    completedRounds++;
                    currentTarget = missionData.targets[UnityEngine.Mathf.Clamp( completedRounds, 0, missionData.targets.Length-1)];
                }
            }
        }
    }

    /// <summary>
    /// Mission definitions for the fixed missions that Load builds.
    /// </summary>
    public MissionData watchAdMissionData;
    public MissionData eventMissionData;
    public MissionData coopEventMissionData;
    public MissionData coop2EventMissionData;

    /// <summary>
    /// The attributes let data serialized under the older field names still load into these fields.
    /// </summary>
    [FormerlySerializedAs("goldenRayIdolEventMission")]
    public IdolEventMission goldenRayIdolQuest;
    [FormerlySerializedAs("burrowerCrabIdolEvent")]
    public IdolEventMission burrowerCrabIdolQuest;
    [FormerlySerializedAs("evmevanMiniCrabIdolEvent")]
    public IdolEventMission evmevanMiniCrabIdolQuest;
    /// <summary>
    /// Candidates for the daily tournament mission; CreateTournamentMission picks one, and
    /// LoadSaveGameData looks one up by id.
    /// </summary>
    public MissionData[] tournamentMissionDataList;

    /// <summary>
    /// Saved and restored with the missions; loading keeps the current value when the save holds
    /// NONE.
    /// </summary>
    public IdolQuestManager.IdolQuests idolQuestActivated;

    private Mission watchAdMission;
    private Mission eventMission;
    private Mission coopEventMission;
    private Mission coop2EventMission;
    private Mission tournamentMission;

    /// <summary>
    /// Multicast event that RegisterMission and UnregisterMission attach and detach each mission's
    /// handler to.
    /// </summary>
    private event Action<Objective, int> OnMissionObjectiveTriggered;

    /// <summary>
    /// Only the three idol fragment objectives map to a quest; every other objective returns null.
    /// </summary>
    public IdolEventMission GetIdolEventMissionQuest(Objective objective)
    {
        switch (objective)
        {
            case MissionManager.Objective.GoldenRayFragments:
                return goldenRayIdolQuest;
            case MissionManager.Objective.BurrowerCrabFragments:
                return burrowerCrabIdolQuest;
            case MissionManager.Objective.MiniCrabFragments:
                return evmevanMiniCrabIdolQuest;
        }

        return null;
    }

    public Mission WatchAdMission
    {
        get { return watchAdMission; }
    }

    public Mission EventMission
    {
        get { return eventMission; }
    }

    public Mission CoopEventMission
    {
        get { return coopEventMission; }
    }

    public Mission Coop2EventMission
    {
        get { return coop2EventMission; }
    }

    public Mission TournamentMission
    {
        get { return tournamentMission; }
    }

    protected override void init()
    {
        base.init();
        MonoSingleton<IdolQuestManager>.Instance.Initialize();
        goldenRayIdolQuest.Initialize();
        burrowerCrabIdolQuest.Initialize();
        evmevanMiniCrabIdolQuest.Initialize();
    }

    /// <summary>
    /// Wires gameplay events to objectives, builds and registers the four fixed missions, and then
    /// registers for saving. The missions are built before the save registration so they exist when
    /// LoadSaveGameData writes progress into them.
    /// </summary>
    public void Load()
    {
        // Subscribe to actions
        MonoSingleton<AdManager>.Instance.OnVideoAdCompleted += (location) =>
        {
            TriggerMissionObjective(Objective.AdsWatched);
        };

        MonoSingleton<InputManager>.Instance.OnTap += (tapPosition) =>
        {
            TriggerMissionObjective(Objective.Clicks);
        };

        MonoSingleton<FairyManager>.Instance.OnFairyActivated += (fairy) =>
        {
            // An event fairy counts toward three objectives: the two here plus FairyActivated
            // below. Every fairy also counts toward FairiesCollected through the second
            // OnFairyActivated subscription further down.
            if (fairy.type == Fairy.Type.Event)
            {
                TriggerMissionObjective(Objective.EventFairyActivated);
                TriggerMissionObjective(Objective.FairyFragments);
            }

            TriggerMissionObjective(Objective.FairyActivated);
        };

        MonoSingleton<CoopGameManager>.Instance.OnCoopMonsterDied += (monster) =>
        {
            // Coop kills count only while this event is active; a normal monster adds 1 fragment
            // and a boss adds 2 to both coop objectives.
            if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive("EASTER2018_COOPMONSTER", true))
            {
                if (monster.type == Monster.Type.CoopNormal)
                {
                    TriggerMissionObjective(Objective.CoopFragments);
                   	TriggerMissionObjective(Objective.Coop2Fragments);
                }
                else if (monster.type == Monster.Type.CoopBoss)
                {
                    TriggerMissionObjective(Objective.CoopFragments, 2);
                    TriggerMissionObjective(Objective.Coop2Fragments, 2);
                }
            }
        };

        PlayerSystem.Instance.OnProgressIncrease += (i) =>
        {
            // Depth and crab upgrade events pass their own amount, so a single event can add more
            // than 1.
            TriggerMissionObjective(Objective.DepthAdvanced, i);
        };

        MonoSingleton<PowerUpManager>.Instance.OnPowerUpActivated += () =>
        {
            TriggerMissionObjective(Objective.AbilitiesUsed);
        };

        PlayerCreatureSystem.Instance.OnPlayerCrabUpgraded += (i) =>
        {
            TriggerMissionObjective(Objective.CrabLevelUpgraded, i);
        };

        MonoSingleton<CreatureSpawnManager>.Instance.OnQueenSpawnUnlock += () =>
        {
            TriggerMissionObjective(Objective.QueenSpawnUnlocked);
        };

        MonoSingleton<FairyManager>.Instance.OnFairyActivated += (fairy) =>
        {
            TriggerMissionObjective(Objective.FairiesCollected);
        };

        MonsterSystem.Instance.OnMonsterDied += (monster) =>
        {
            TriggerMissionObjective(Objective.ReptilesKilled);
        };

        PlayerSystem.Instance.OnPrestige += () =>
        {
            TriggerMissionObjective(Objective.EcdysisDone);
        };

        MonoSingleton<CoopGameManager>.Instance.OnEnterCoopMode += () =>
        {
            TriggerMissionObjective(Objective.EnterCoopMode);
            
        };

        watchAdMission = new Mission(watchAdMissionData);
        eventMission = new Mission(eventMissionData);
        coopEventMission = new Mission(coopEventMissionData);
        coop2EventMission = new Mission (coop2EventMissionData);

        // The two coop missions accept progress only while their named events are active, which
        // IsActive checks on every increase.
        coopEventMission.SetActiveDelegate(() => MonoSingleton<EventsManager>.Instance.CheckIsEventActive("EASTER2018_COOP", true));
        coop2EventMission.SetActiveDelegate(() => MonoSingleton<EventsManager>.Instance.CheckIsEventActive("CNY2018_COOP2", true));
        RegisterMission(watchAdMission);
        RegisterMission(eventMission);
        RegisterMission(coopEventMission);
        RegisterMission(coop2EventMission);
        goldenRayIdolQuest.Initialize();
        burrowerCrabIdolQuest.Initialize();
        evmevanMiniCrabIdolQuest.Initialize();
        SaveGameSystem.Instance.RegisterSaveGameData("Mission", this);
    }

    /// <summary>
    /// Each registered mission gets every trigger and ignores the ones for other objectives; when
    /// no mission is registered the trigger is dropped.
    /// </summary>
    public void TriggerMissionObjective(Objective objective, int objectiveCount = 1)
    {
        if (OnMissionObjectiveTriggered != null)
        {
            OnMissionObjectiveTriggered(objective, objectiveCount);
        }
    }

    public void RegisterMission(Mission mission)
    {
        // Null and duplicate registrations are ignored, so no mission is ever counted twice for
        // one trigger.
        if (mission != null && !allMissions.Contains(mission))
        {
            allMissions.Add(mission);
            OnMissionObjectiveTriggered += mission.MissionObjectiveTriggeredHandler;
        }
    }

    public void UnregisterMission(Mission mission)
    {
        if (mission != null)
        {
            if (allMissions.Contains(mission))
            {
                allMissions.Remove(mission);
            }

            // Detaching runs even if the mission was not in the list; removing a handler that is
            // not attached has no effect on a C# event.
            OnMissionObjectiveTriggered -= mission.MissionObjectiveTriggeredHandler;
        }
    }

    /// <summary>
    /// Does nothing if a tournament mission already exists.
    /// </summary>
    public void CreateTournamentMission(DateTime tournamentDate)
    {
        if (tournamentMission == null)
        {
            // Packs the date into a YYYYMMDD-style integer, so the same calendar day always
            // produces the same seed.
            int dateInt = tournamentDate.Year * 10000 + tournamentDate.Month * 100 + tournamentDate.Day;
            // Seeding UnityEngine.Random before Choice draws from the list ties the pick to the
            // date; it also resets the global random state seen by every later caller.
            UnityEngine.Random.InitState(dateInt);
            var data = tournamentMissionDataList.Choice();
            tournamentMission = new Mission(data);
            // The mission counts progress only while the player has joined the tournament and
            // their tournament has not ended.
            tournamentMission.SetActiveDelegate(() => !MonoSingleton<TournamentManager>.Instance.HasPlayerTournamentEnded && MonoSingleton<TournamentManager>.Instance.CurrentPlayerStatus == TournamentManager.PlayerStatus.Joined );
            RegisterMission(tournamentMission);
        }
    }

    public void RemoveTournamentMission()
    {
        if (tournamentMission != null)
        {
            UnregisterMission(tournamentMission);
            tournamentMission = null;
        }
    }

    /// <summary>
    /// Each mission is saved as its id, modifier, progress and round count. Only the Coop2 entry
    /// also stores claimed reward indices, and the tournament entry is null when no tournament
    /// mission exists.
    /// </summary>
    public string GetSaveGameData()
    {
        var data = new MissionManagerSaveData();

        data.WatchAd = new MissionSaveData
        {
            Id = watchAdMission.Id,
            Modifier = watchAdMission.TargetModifier,
            Progress = watchAdMission.CurrentProgress,
            Completed = watchAdMission.CompletedRounds
        };

        data.Event = new MissionSaveData
        {
            Id = eventMission.Id,
            Modifier = eventMission.TargetModifier,
            Progress = eventMission.CurrentProgress,
            Completed = eventMission.CompletedRounds
        };

        if (tournamentMission != null)
        {
            data.Tournament = new MissionSaveData
            {
                Id = tournamentMission.Id,
                Modifier = tournamentMission.TargetModifier,
                Progress = tournamentMission.CurrentProgress,
                Completed = tournamentMission.CompletedRounds
            };
        }

        else
        {
            data.Tournament = null;
        }

        data.CoopEvent = new MissionSaveData
        {
            Id = coopEventMission.Id,
            Modifier = coopEventMission.TargetModifier,
            Progress = coopEventMission.CurrentProgress,
            Completed = coopEventMission.CompletedRounds
        };

        data.Coop2Event = new MissionSaveData
        {
            Id = coop2EventMission.Id,
            Modifier = coop2EventMission.TargetModifier,
            Progress = coop2EventMission.CurrentProgress,
            Completed = coop2EventMission.CompletedRounds
        };

        data.Coop2Event.ClaimedRewards = new List<int>();

        // Stores the indices of claimed flags, for example flags [true, false, true] become [0,
        // 2]; loading turns them back into flags.
        for (int i = 0; i < coop2EventMission.RewardsClaimed.Length; i++) {
            if (coop2EventMission.RewardsClaimed[i]
                && !data.Coop2Event.ClaimedRewards.Contains(i))
            {
                data.Coop2Event.ClaimedRewards.Add(i);
            }
        }

        data.IdolQuestActivated = idolQuestActivated;

        data.GoldenRayIdolMission = new IdolQuestSaveData
        {
            MainMission = new MissionSaveData
            {
                Id = goldenRayIdolQuest.MainMission.Id,
                Modifier = goldenRayIdolQuest.MainMission.TargetModifier,
                Progress = goldenRayIdolQuest.MainMission.CurrentProgress,
                Completed = goldenRayIdolQuest.MainMission.CompletedRounds
            },
            SubMissions = new MissionSaveData[5]
        };

        for (var i = 0; i < goldenRayIdolQuest.MissionList.Count; i++)
        {
            data.GoldenRayIdolMission.SubMissions[i] = new MissionSaveData
            {
                Id = goldenRayIdolQuest.MissionList[i].Id,
                Modifier = goldenRayIdolQuest.MissionList[i].TargetModifier,
                Progress = goldenRayIdolQuest.MissionList[i].CurrentProgress,
                Completed = goldenRayIdolQuest.MissionList[i].CompletedRounds
            };
        }

        data.BurrowerCrabIdolMission = new IdolQuestSaveData
        {
            MainMission = new MissionSaveData
            {
                Id = burrowerCrabIdolQuest.MainMission.Id,
                Modifier = burrowerCrabIdolQuest.MainMission.TargetModifier,
                Progress = burrowerCrabIdolQuest.MainMission.CurrentProgress,
                Completed = burrowerCrabIdolQuest.MainMission.CompletedRounds
            },
            SubMissions = new MissionSaveData[5]
        };

        for (var i = 0; i < burrowerCrabIdolQuest.MissionList.Count; i++)
        {
            data.BurrowerCrabIdolMission.SubMissions[i] = new MissionSaveData
            {
                Id = burrowerCrabIdolQuest.MissionList[i].Id,
                Modifier = burrowerCrabIdolQuest.MissionList[i].TargetModifier,
                Progress = burrowerCrabIdolQuest.MissionList[i].CurrentProgress,
                Completed = burrowerCrabIdolQuest.MissionList[i].CompletedRounds
            };
        }

        data.EvmevanMiniCrabIdolMission = new IdolQuestSaveData
        {
            MainMission = new MissionSaveData
            {
                Id = evmevanMiniCrabIdolQuest.MainMission.Id,
                Modifier = evmevanMiniCrabIdolQuest.MainMission.TargetModifier,
                Progress = evmevanMiniCrabIdolQuest.MainMission.CurrentProgress,
                Completed = evmevanMiniCrabIdolQuest.MainMission.CompletedRounds
            },
            SubMissions = new MissionSaveData[5]
        };

        for (var i = 0; i < evmevanMiniCrabIdolQuest.MissionList.Count; i++)
        {
            data.EvmevanMiniCrabIdolMission.SubMissions[i] = new MissionSaveData
            {
                Id = evmevanMiniCrabIdolQuest.MissionList[i].Id,
                Modifier = evmevanMiniCrabIdolQuest.MissionList[i].TargetModifier,
                Progress = evmevanMiniCrabIdolQuest.MissionList[i].CurrentProgress,
                Completed = evmevanMiniCrabIdolQuest.MissionList[i].CompletedRounds
            };
        }

        return JsonConvert.SerializeObject(data);
    }

    /// <summary>
    /// Deserializes the save, runs version migrations on the data in ascending order, and then
    /// applies it to the missions. The missions must already exist, which Load ensures before it
    /// registers this handler.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        MissionManagerSaveData data;

        // Saves up to version 19 and saves at version 20 each use an older layout that is
        // converted into the current type.
        if (versionNumber <= 19)
        {
            var dataV19 =  Newtonsoft.Json.JsonConvert.DeserializeObject<MissionManagerSaveData_v19>(dataString);
            data = new MissionManagerSaveData();
            data.ParseFrom(dataV19);
        }
        else if (versionNumber <= 20) 
        {
            var dataV20 =  Newtonsoft.Json.JsonConvert.DeserializeObject<MissionManagerSaveData_v20>(dataString);
            data = new MissionManagerSaveData();
            data.ParseFrom(dataV20);
        }
        else
        {
            data =  Newtonsoft.Json.JsonConvert.DeserializeObject<MissionManagerSaveData>(dataString);
        }

        if (versionNumber < 25)
        {
            data.Event.Progress = 0;
        }

        if (versionNumber < 31)
        {
            data.Event.Progress = 0;
        }

        // For these older saves, coop event progress is reset only when exactly 5 rounds are
        // recorded.
        if (versionNumber < 33) 
        {
            if (data.CoopEvent.Completed == 5)
            {
                data.CoopEvent.Progress = 0;
            }
        }

        if (versionNumber < 37) 
        {
            data.Event.Progress = 0;
        }

        if (versionNumber < 38) 
        {
            // Recomputes Coop2 rounds as the number of claimed rewards, which matches
            // Complete(int) counting one round per claim; for example, claims [0, 2] give 2
            // rounds.
            if (data.Coop2Event != null && data.Coop2Event.ClaimedRewards != null) 
            {
               data.Coop2Event.Completed = data.Coop2Event.ClaimedRewards.Count;
            }
        }

        if (versionNumber < 40)
        {
            data.Event.Progress = 0;
        }

        // Saves older than version 42 start the coop event mission over completely.
        if (versionNumber < 42)
        {
            data.CoopEvent.Progress = 0;
            data.CoopEvent.Completed = 0;
            data.CoopEvent.ClaimedRewards = null;
        }

        // Any of these entries that is null is skipped by SetProgress, so those missions keep
        // their initial state.
        watchAdMission.SetProgress(data.WatchAd);
        eventMission.SetProgress(data.Event);
        coopEventMission.SetProgress(data.CoopEvent);
        coop2EventMission.SetProgress(data.Coop2Event);
		
        if (data.Tournament != null)
        {
            MissionData dataTournament = null;
            // If several entries share the saved id, the last one wins; with no match the saved
            // tournament mission is dropped.
            for (int i = 0; i < tournamentMissionDataList.Length; i++)
            {
                if (tournamentMissionDataList[i].id == data.Tournament.Id)
                {
                    dataTournament = tournamentMissionDataList[i];
                }
            }

            if (dataTournament != null)
            {
                tournamentMission = new Mission(dataTournament, data.Tournament);
                // Same activity rule as in CreateTournamentMission, so restored and new tournament
                // missions behave alike.
                tournamentMission.SetActiveDelegate(() => !MonoSingleton<TournamentManager>.Instance.HasPlayerTournamentEnded && MonoSingleton<TournamentManager>.Instance.CurrentPlayerStatus == TournamentManager.PlayerStatus.Joined );
                RegisterMission(tournamentMission);
            }
        }

        if (data.IdolQuestActivated != IdolQuestManager.IdolQuests.NONE)
        {
            idolQuestActivated = data.IdolQuestActivated;
        }

        // Idol progress is restored only when the save holds the quest and the quest has main
        // mission data; null sub-mission entries are skipped.
        if (data.GoldenRayIdolMission != null && goldenRayIdolQuest.mainMissionData != null)
        {
             goldenRayIdolQuest.MainMission.SetProgress(data.GoldenRayIdolMission.MainMission);

             for (var i = 0; i < goldenRayIdolQuest.MissionList.Count; i++)
             {
                 if (data.GoldenRayIdolMission.SubMissions[i] != null)
                 {
                     goldenRayIdolQuest.MissionList[i].SetProgress(data.GoldenRayIdolMission.SubMissions[i]);
                 }
             }
        }

        if (data.BurrowerCrabIdolMission != null && burrowerCrabIdolQuest.mainMissionData != null)
        {
            burrowerCrabIdolQuest.MainMission.SetProgress(data.BurrowerCrabIdolMission.MainMission);

            for (var i = 0; i < burrowerCrabIdolQuest.MissionList.Count; i++)
            {
                if (data.BurrowerCrabIdolMission.SubMissions[i] != null)
                {
                    burrowerCrabIdolQuest.MissionList[i].SetProgress(data.BurrowerCrabIdolMission.SubMissions[i]);
                }
            }
        }

        if (data.EvmevanMiniCrabIdolMission != null && evmevanMiniCrabIdolQuest.mainMissionData != null)
        {
            evmevanMiniCrabIdolQuest.MainMission.SetProgress(data.EvmevanMiniCrabIdolMission.MainMission);

            for (var i = 0; i < evmevanMiniCrabIdolQuest.MissionList.Count; i++)
            {
                if (data.EvmevanMiniCrabIdolMission.SubMissions[i] != null)
                {
                    evmevanMiniCrabIdolQuest.MissionList[i].SetProgress(data.EvmevanMiniCrabIdolMission.SubMissions[i]);
                }
            }
        }

        // Runs after every mission and idol quest has its restored progress.
        MonoSingleton<IdolQuestManager>.Instance.InitQuest();
    }
}
