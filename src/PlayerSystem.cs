/*
 * Reports depth progress to subscribers and counts prestiges in PlayerPrefs, raising OnPrestige
 * after each prestige is stored.
 */
using System;
using UnityEngine;

public class PlayerSystem : MonoSingleton<PlayerSystem>
{
    private const string PRESTIGE_COUNT_KEY = "PrestigeCount";

    public event Action<int> OnProgressIncrease;
    public event Action OnPrestige;

    public int PrestigeCount
    {
        get { return PlayerPrefs.GetInt(PRESTIGE_COUNT_KEY, 0); }
    }

    public void AdvanceDepth(int depth)
    {
        if (OnProgressIncrease != null)
        {
            OnProgressIncrease(depth);
        }
    }

    public void Prestige()
    {
        // The count is read through PrestigeCount and written back; with no stored key it reads as
        // 0, so the first prestige stores 1.
        PlayerPrefs.SetInt(PRESTIGE_COUNT_KEY, PrestigeCount + 1);
        if (OnPrestige != null)
        {
            OnPrestige();
        }
    }
}
