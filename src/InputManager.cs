using System;
using UnityEngine;

public class InputManager : MonoSingleton<InputManager>
{
    public event Action<Vector3> OnTap;

    private bool isGameStarted;

    private void Update()
    {
        // Taps on the loading screen, the one that starts the game among them, are not game taps.
        if (Input.GetMouseButtonDown(0) && isGameStarted && OnTap != null)
        {
            OnTap(Input.mousePosition);
        }
        isGameStarted = GameManager.Instance.IsGameStarted;
    }
}
