/*
 * Supplies the agent animator with a look direction from the agent toward the ball of the Goal
 * found among its parents at awake.
 */
using UnityEngine;

public class GoalAgentAnimatorController : AgentAnimatorController
{
    private Goal m_goal;

    protected override void SpecificAwake()
    {
        m_goal = GetComponentInParent<Goal>();
    }

    protected override Vector3 GetDesiredLookAtDirection()
    {
        return m_goal.ball.position - navMeshAgent.transform.position;
    }
}
