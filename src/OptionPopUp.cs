using System;

/// <summary>
/// Two buttons: OK runs its action only, leaving the caller to hide the pop-up; cancel hides it and
/// runs its action.
/// </summary>
public class OptionPopUp : PopUp
{
    private Action onOk;
    private Action onCancel;

    public void ShowPopUp(Action onOk, Action onCancel)
    {
        this.onOk = onOk;
        this.onCancel = onCancel;
        ShowPopUp();
    }

    public void OnOkButtonClick()
    {
        onOk();
    }

    public void OnCancelButtonClick()
    {
        HidePopUp(true);
        onCancel();
    }
}
