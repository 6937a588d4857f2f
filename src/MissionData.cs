/*
 * Serializable settings of one mission, passed to MissionManager.Mission: id, objective, rewards,
 * targets and whether and how it repeats.
 */
using System;

[Serializable]
public class MissionData
{
    public int id;
    public MissionManager.Objective objective;
    public RewardItemData[] rewards;
    public int[] targets;
    public bool isRepeatable;
    public bool isRolloverProgress;
    public bool isClearProgressWhenRepeating;
    /// <summary>
    /// 0 means unlimited rounds.
    /// </summary>
    public int maximumCompletions;
}
