/*
 * Activates or deactivates every listed GameObject, or destroys them.
 */
using UnityEngine;

public class SetActiveReaction : DelayedReaction
{
    public GameObject[] targets;

    /// <summary>
    /// Destroy is shown only when value is false, and it only has an effect in that combination.
    /// </summary>
    [ConditionalHide("value", hideInInspector = true, inverse = true)]
    public bool destroy;
    public bool value = true;

    protected override void ImmediateReaction(Interactor interactor)
    {
        for (int i = 0; i < targets.Length; ++i)
        {
            if (!destroy)
            {
                targets[i].SetActive(value);
            }
            else
            {
                // With destroy on and value true, targets are left untouched.
                if (!value)
                {
                    Destroy(targets[i]);
                }
            }
        }
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
