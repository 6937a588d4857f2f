/*
 * A deadline fixed at construction on Time.time, the game clock that HasReached checks.
 */
using UnityEngine;

public class Timeout
{
    private readonly float endTime;

    public Timeout(float seconds)
    {
        endTime = Time.time + seconds;
    }

    public bool HasReached
    {
        get { return Time.time >= endTime; }
    }
}
