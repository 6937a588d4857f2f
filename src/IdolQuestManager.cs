/// <summary>
/// Tracks the idol quest that MissionManager has activated.
/// </summary>
public class IdolQuestManager : MonoSingleton<IdolQuestManager>
{
    public enum IdolQuests
    {
        NONE,
        GOLDEN_RAY,
        BURROWER_CRAB,
        EVMEVAN_MINI_CRAB
    }

    private static readonly MissionManager.Objective[] questObjectives =
    {
        MissionManager.Objective.GoldenRayFragments,
        MissionManager.Objective.BurrowerCrabFragments,
        MissionManager.Objective.MiniCrabFragments
    };

    public IdolEventMission CurrentQuest { get; private set; }

    public void Initialize()
    {
        CurrentQuest = null;
    }

    /// <summary>
    /// Called once the quests' progress is restored.
    /// </summary>
    public void InitQuest()
    {
        var activated = MonoSingleton<MissionManager>.Instance.idolQuestActivated;
        CurrentQuest = activated == IdolQuests.NONE ? null : MonoSingleton<MissionManager>.Instance.GetIdolEventMissionQuest(questObjectives[(int)activated - 1]);
    }
}
