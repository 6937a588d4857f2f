/*
 * ActivatePowerUp notifies OnPowerUpActivated subscribers; with none subscribed, the call does
 * nothing.
 */
using System;

public class PowerUpManager : MonoSingleton<PowerUpManager>
{
    public event Action OnPowerUpActivated;

    public void ActivatePowerUp()
    {
        if (OnPowerUpActivated != null)
        {
            OnPowerUpActivated();
        }
    }
}
