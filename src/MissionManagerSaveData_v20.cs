namespace SaveGameSystems
{
    /// <summary>
    /// The save of version 20, which added the tournament and coop event missions.
    /// </summary>
    public class MissionManagerSaveData_v20 : MissionManagerSaveData_v19
    {
        public MissionSaveData Tournament;
        public MissionSaveData CoopEvent;
    }
}
