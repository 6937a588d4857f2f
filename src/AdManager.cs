using System;

public class AdManager : MonoSingleton<AdManager>
{
    public event Action<string> OnVideoAdCompleted;

    /// <summary>
    /// A rewarded video ad at the given location was watched to the end.
    /// </summary>
    public void CompleteVideoAd(string location)
    {
        if (OnVideoAdCompleted != null)
        {
            OnVideoAdCompleted(location);
        }
    }
}
