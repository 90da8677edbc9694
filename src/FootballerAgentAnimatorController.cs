/*
 * Turns footballer animators toward the ball, or toward the navmesh destination when no agent was
 * found in a parent.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FootballerAgentAnimatorController : MultipleAgentAnimatorController
{
    protected override Vector3 GetDesiredLookAtDirection()
    {
        if (agent != null)
        {
            return ((FootballerAgent)agent).ball.position - agent.transform.position;
        }

        return navMeshAgent.destination - transform.position;
    }
}
