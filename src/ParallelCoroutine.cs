/*
 * Start launches one wrapper coroutine per added coroutine on the owner; each wrapper lowers a
 * shared counter and raises OnStepComplete when its coroutine ends, and keepWaiting holds while
 * the counter is above zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its coroutines side by side on the owner; yielding it waits until all of them are done.
/// </summary>
public class ParallelCoroutine : CustomYieldInstruction
{
    public event Action OnStepComplete;

    private MonoBehaviour owner;
    private List<IEnumerator> coroutines = new List<IEnumerator>();
    private int runningCount;

    public ParallelCoroutine(MonoBehaviour owner)
    {
        this.owner = owner;
    }

    public override bool keepWaiting
    {
        get { return runningCount > 0; }
    }

    public void AddCoroutine(IEnumerator coroutine)
    {
        coroutines.Add(coroutine);
    }

    public void Start()
    {
        // Counted before anything starts, since the wrappers decrement it; with no coroutines
        // added it stays 0 and yielding waits not at all, and coroutines added after Start are
        // neither run nor counted.
        runningCount = coroutines.Count;
        foreach (var coroutine in coroutines)
        {
            owner.StartCoroutine(RunStep(coroutine));
        }
    }

    private IEnumerator RunStep(IEnumerator coroutine)
    {
        yield return coroutine;
        runningCount--;
        if (OnStepComplete != null)
        {
            OnStepComplete();
        }
    }
}
