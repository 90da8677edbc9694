using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class AnimatorStateCondition : Condition
{
    public Animator animator;

    public int layer;

    [HideInInspector]
    public int[] stateHashes;

    void Reset()
    {
        animator = transform.GetNearestComponent<Animator>();
    }

    public override bool Check(Interactor interactor)
    {
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);

        for (int i = 0; i < stateHashes.Length; i++)
        {
            if (info.shortNameHash == stateHashes[i]) return true;
        }
        return false;
    }

    public override string ToString()
    {
        string s = string.Empty;
        if (animator) s += animator.name + " - " + layer;
        return s;
    }
}
