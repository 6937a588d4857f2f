namespace SaveGameSystems
{
    /// <summary>
    /// The save of versions up to 19: the ad and event missions only.
    /// </summary>
    public class MissionManagerSaveData_v19
    {
        public MissionSaveData WatchAd;
        public MissionSaveData Event;
    }
}
