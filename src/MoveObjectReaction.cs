/*
 * Teleports one transform to either another transform's position or a fixed world position.
 */
using UnityEngine;

public class MoveObjectReaction : Reaction
{
    public Transform objectToMove;
    [Header("One of the two")]
    public Vector3 targetPosition;
    public Transform targetTransform;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // An assigned targetTransform takes priority; targetPosition is used only when it is null.
        if (targetTransform != null)
        {
            objectToMove.position = targetTransform.position;
        }
        else
        {
            objectToMove.position = targetPosition;
        }
    }
}
