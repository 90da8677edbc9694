/*
 * Throws at the closest adult or child: picks the target by squared distance, fires the animator's
 * Throw trigger, then calls the inherited Throw one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerThrowStone : ThrowStonesBehavior
{
    public Transform[] adults;
    public Transform[] children;
    private readonly int m_hashThrowParameter = Animator.StringToHash("Throw");

    public void ThrowToNearesAdult()
    {
        target = GetNearest(adults);
        PrepareThrow();
    }

    public void ThrowToNearestChild()
    {
        target = GetNearest(children);
        PrepareThrow();
    }

    private void PrepareThrow()
    {
        animator.SetTrigger(m_hashThrowParameter);
        StartCoroutine(WaitThrow());
    }

    IEnumerator WaitThrow()
    {
        yield return new WaitForSeconds(1.0f);
        Throw();
    }

    private Transform GetNearest(Transform[] list)
    {
        float minDist = Mathf.Infinity;
        // An empty list leaves index at -1, and indexing with it throws.
        int index = -1;

        for (int i = 0; i < list.Length; i++)
        {
            // Squared distance ranks the same as distance and avoids a square root.
            float dist = (transform.position - list[i].transform.position).sqrMagnitude;
            // The strict comparison keeps the first of equally near transforms.
            if (minDist > dist)
            {
                minDist = dist;
                index = i;
            }
        }

        return list[index];
    }
}
