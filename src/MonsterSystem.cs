/*
 * KillMonster reports the dead monster to OnMonsterDied subscribers; with none, it does nothing.
 */
using System;

public class MonsterSystem : MonoSingleton<MonsterSystem>
{
    public event Action<Monster> OnMonsterDied;

    public void KillMonster(Monster monster)
    {
        if (OnMonsterDied != null)
        {
            OnMonsterDied(monster);
        }
    }
}
