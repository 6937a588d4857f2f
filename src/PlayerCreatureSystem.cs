/*
 * UpgradeCrab passes the number of levels to OnPlayerCrabUpgraded subscribers; with no
 * subscribers, nothing happens.
 */
using System;

public class PlayerCreatureSystem : MonoSingleton<PlayerCreatureSystem>
{
    public event Action<int> OnPlayerCrabUpgraded;

    public void UpgradeCrab(int levels)
    {
        if (OnPlayerCrabUpgraded != null)
        {
            OnPlayerCrabUpgraded(levels);
        }
    }
}
