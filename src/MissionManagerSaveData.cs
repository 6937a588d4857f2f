/*
 * MissionManager's current save layout, adding a second coop event and the idol quest parts to the
 * version-20 fields; the ParseFrom overloads carry an older save's fields over.
 */
namespace SaveGameSystems
{
    public class MissionManagerSaveData : MissionManagerSaveData_v20
    {
        public MissionSaveData Coop2Event;
        public IdolQuestManager.IdolQuests IdolQuestActivated;
        public IdolQuestSaveData GoldenRayIdolMission;
        public IdolQuestSaveData BurrowerCrabIdolMission;
        public IdolQuestSaveData EvmevanMiniCrabIdolMission;

        /// <summary>
        /// A mission missing from the old save starts fresh, so Event and CoopEvent are present.
        /// </summary>
        public void ParseFrom(MissionManagerSaveData_v19 data)
        {
            WatchAd = data.WatchAd;
            Event = data.Event ?? new MissionSaveData();
            CoopEvent = new MissionSaveData();
        }

        public void ParseFrom(MissionManagerSaveData_v20 data)
        {
            // The cast selects the v19 overload, which sets WatchAd, Event and a fresh CoopEvent
            // first; the saved CoopEvent then replaces that fresh one unless it is null.
            ParseFrom((MissionManagerSaveData_v19)data);
            Tournament = data.Tournament;
            CoopEvent = data.CoopEvent ?? CoopEvent;
        }
    }
}
