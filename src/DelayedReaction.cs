/*
 * Reaction that waits delay seconds in a coroutine before running ImmediateReaction. Init must run
 * first so that the cached WaitForSeconds exists.
 */
using UnityEngine;
using System.Collections;

public abstract class DelayedReaction : Reaction
{
    public float delay = 0;

    protected WaitForSeconds wait;

    public void Init()
    {
        wait = new WaitForSeconds(delay);
        SpecificInit();
    }

    public void React(Interactor interactor)
    {
        StartCoroutine(ReactCoroutine(interactor));
    }

    protected IEnumerator ReactCoroutine(Interactor interactor)
    {
        yield return wait;
        ImmediateReaction(interactor);
    }
}
