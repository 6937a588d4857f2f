/*
 * ActivateFairy passes the activated fairy to OnFairyActivated subscribers; without subscribers it
 * does nothing.
 */
using System;

public class FairyManager : MonoSingleton<FairyManager>
{
    public event Action<Fairy> OnFairyActivated;

    public void ActivateFairy(Fairy fairy)
    {
        if (OnFairyActivated != null)
        {
            OnFairyActivated(fairy);
        }
    }
}
