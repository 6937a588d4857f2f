/*
 * Saved state of one idol quest: its main mission and its sub-missions.
 */
namespace SaveGameSystems
{
    public class IdolQuestSaveData
    {
        public MissionSaveData MainMission;
        public MissionSaveData[] SubMissions;
    }
}
