using UnityEngine;

/// <summary>
/// Shown while its object is active.
/// </summary>
public class PopUp : MonoBehaviour
{
    public void ShowPopUp()
    {
        PrepareBeforeShowPopUp();
        gameObject.SetActive(true);
    }

    public void HidePopUp(bool animated)
    {
        gameObject.SetActive(false);
    }

    protected virtual void PrepareBeforeShowPopUp()
    {
    }
}
