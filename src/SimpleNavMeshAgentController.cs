/*
 * Forwards destination and speed calls to a serialized NavMeshAgent, and reports its steering
 * target and current speed. Reset fills the agent from the same GameObject.
 */
using UnityEngine;
using UnityEngine.AI;

public class SimpleNavMeshAgentController : MonoBehaviour
{
    [SerializeField]
    private NavMeshAgent m_agent;

    private void Reset()
    {
        m_agent = GetComponent<NavMeshAgent>();
    }

    public void SetDestination(Transform destinationTransform)
    {
        SetDestination(destinationTransform.position);
    }

    public void SetDestination(Vector3 destinationPosition)
    {
        m_agent.SetDestination(destinationPosition);
    }

    public float GetSpeed()
    {
        // This is the actual velocity magnitude, not the speed limit that SetSpeed writes.
        return m_agent.velocity.magnitude;
    }

    public Vector3 GetSteeringTarget()
    {
        return m_agent.steeringTarget;
    }

    public void SetSpeed(float speed)
    {
        // Sets the agent's maximum travel speed.
        m_agent.speed = speed;
    }
}
