using System;
using UnityEngine;

public class InputManager : MonoSingleton<InputManager>
{
    public event Action<Vector3> OnTap;

    private void Update()
    {
        // Taps on the loading screen are not taps in the game.
        if (Input.GetMouseButtonDown(0) && GameManager.Instance.IsGameStarted && OnTap != null)
        {
            OnTap(Input.mousePosition);
        }
    }
}
