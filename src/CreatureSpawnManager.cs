/*
 * UnlockQueenSpawn announces the queen spawn unlock to OnQueenSpawnUnlock subscribers; with none,
 * nothing happens.
 */
using System;

public class CreatureSpawnManager : MonoSingleton<CreatureSpawnManager>
{
    public event Action OnQueenSpawnUnlock;

    public void UnlockQueenSpawn()
    {
        if (OnQueenSpawnUnlock != null)
        {
            OnQueenSpawnUnlock();
        }
    }
}
