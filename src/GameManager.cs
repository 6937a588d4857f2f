using System;
using System.Collections;

public class GameManager : MonoSingleton<GameManager>
{
    public bool IsGameStarted { get; private set; }

    /// <summary>
    /// Loads the game's parts that nothing else starts, reporting progress from 0.4 to 0.99.
    /// </summary>
    public IEnumerator StartLoad(Action<float> progress)
    {
        progress(0.5f);
        yield return null;
        MonoSingleton<MissionManager>.Instance.Load();
        progress(0.7f);
        yield return null;
        MonoSingleton<NotificationManager>.Instance.Load();
        progress(0.9f);
    }

    /// <summary>
    /// The tap that leaves the loading screen; taps count as game taps from then on.
    /// </summary>
    public void StartGame()
    {
        IsGameStarted = true;
    }
}
