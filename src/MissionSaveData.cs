/*
 * Saved progress of one mission: id, modifier, progress, completion count and claimed rewards.
 */
using System.Collections.Generic;

namespace SaveGameSystems
{
    public class MissionSaveData
    {
        public int Id;
        public float Modifier;
        public int Progress;
        public int Completed;
        public List<int> ClaimedRewards;
    }
}
