/*
 * Turns crowd agents' animators toward the agent's focus point.
 */
using UnityEngine;

public class CrowdAgentAnimatorController : MultipleAgentAnimatorController
{
    protected override Vector3 GetDesiredLookAtDirection()
    {
        return ((CrowdAgent)agent).focusPoint.position - agent.transform.position;
    }
}
