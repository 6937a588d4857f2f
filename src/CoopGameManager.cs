/*
 * Raises an event when coop mode is entered and one with the monster when a coop monster dies;
 * each call only notifies current subscribers and does nothing when there are none.
 */
using System;

public class CoopGameManager : MonoSingleton<CoopGameManager>
{
    public event Action<Monster> OnCoopMonsterDied;
    public event Action OnEnterCoopMode;

    public void EnterCoopMode()
    {
        if (OnEnterCoopMode != null)
        {
            OnEnterCoopMode();
        }
    }

    public void KillCoopMonster(Monster monster)
    {
        if (OnCoopMonsterDied != null)
        {
            OnCoopMonsterDied(monster);
        }
    }
}
