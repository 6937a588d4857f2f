/*
 * Turns serialized mission data into live missions: Initialize builds the main mission and one
 * mission per sub-mission entry, then registers them with MissionManager, the main mission first.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// An idol quest: a main mission and its sub-missions, built once and registered with
/// MissionManager.
/// </summary>
[Serializable]
public class IdolEventMission
{
    public MissionData mainMissionData;
    public MissionData[] subMissionDataList;

    public MissionManager.Mission MainMission { get; private set; }
    public List<MissionManager.Mission> MissionList { get; private set; }

    public void Initialize()
    {
        // MainMission doubles as the built flag, so calling Initialize again returns here and
        // registers nothing a second time.
        if (MainMission != null)
        {
            return;
        }

        MainMission = new MissionManager.Mission(mainMissionData);
        MissionList = new List<MissionManager.Mission>();
        foreach (var data in subMissionDataList)
        {
            MissionList.Add(new MissionManager.Mission(data));
        }

        MonoSingleton<MissionManager>.Instance.RegisterMission(MainMission);
        MissionList.ForEach(MonoSingleton<MissionManager>.Instance.RegisterMission);
    }
}
