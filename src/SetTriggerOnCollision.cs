/*
 * Fires an Animator trigger on whatever it collides with, looking first in the collider's
 * children, then in its parents.
 */
using UnityEngine;

public class SetTriggerOnCollision : MonoBehaviour
{
    public string colliderTag;
    [Hash("trigger")] public int triggerHash;

    void OnCollisionEnter(Collision collision)
    {
        // An empty colliderTag accepts any collider.
        if (collision.collider.tag != colliderTag && !string.IsNullOrEmpty(colliderTag))
            return;
		
        Animator targetAnimator = collision.collider.GetComponentInChildren<Animator>();
        if (!targetAnimator)
        {
            targetAnimator = collision.collider.GetComponentInParent<Animator>();
        }

        if (targetAnimator)
        {
            targetAnimator.SetTrigger(triggerHash);
        }
    }
}
