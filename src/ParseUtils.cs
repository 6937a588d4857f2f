using System.Threading.Tasks;
using UnityEngine;

public static class ParseUtils
{
    /// <summary>
    /// True when the task completed without fault or cancel; otherwise logs why under the name.
    /// </summary>
    public static bool CheckTaskSuccess(string name, Task task, Timeout timeout)
    {
        if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
        {
            return true;
        }
        Debug.Log(name + (task.IsFaulted ? " failed: " + task.Exception.GetBaseException().Message : timeout.HasReached ? " timed out" : " was canceled"));
        return false;
    }
}
