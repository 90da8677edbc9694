using UnityEngine;

public class CrowdAgent : ExtendedGenericAgent
{
    Transform m_focusPoint = null;
    CrowdAgentSettings m_settings = null;

    float m_distanceToFocus = 0f;
    Vector3 m_direction = Vector3.zero;

    public Transform focusPoint
    {
        get { return m_focusPoint; }
    }

    protected override void SpecifiAwake()
    {
    }

    protected override void SpecificInit(AgentSettings settings, Transform[] others)
    {
        m_settings = (CrowdAgentSettings)settings;
        m_focusPoint = m_settings.focusPoint;

        navMeshAgent.updateRotation = !m_settings.keepLookingAtFocusPoint;
        navMeshAgent.angularSpeed = m_settings.angularSpeed;
        navMeshAgent.acceleration = m_settings.acceleration;
    }

    void SetDestination(Vector3 target)
    {
        navMeshAgent.SetDestination(target);
    }

    void Update()
    {
        m_distanceToFocus = Vector3.Distance(transform.position, m_focusPoint.position);

        // The agent has to keep at a certain distance from the focus point
        m_direction = GetFocusDirection() * m_settings.focusWeight;

        // if the desired behaviour is immobile, temporarily remove agent direction change
        if (m_settings.behaviour == CrowdAgentSettings.Behaviour.Immobile)
        {
            m_direction = Vector3.zero;
        }

        // the agent needs to keep a certain distance between other agents
        Vector3 agentsAvoidanceDirection = GetAgentsAvoidanceDirection(m_settings.minDistanceBetweenAgents) * m_settings.agentsAvoidanceWeight;
        m_direction += agentsAvoidanceDirection;

        m_direction.Normalize();

        navMeshAgent.speed = GetSpeed();

        // look at the player, or behind
        if (m_direction == Vector3.zero || m_settings.keepLookingAtFocusPoint)
        {
            Vector3 focusPointDirection = m_focusPoint.position - transform.position;
            Quaternion lookRotation = Quaternion.LookRotation(focusPointDirection.normalized, transform.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * m_settings.lookAtAttenuation);
        }

        // if the agent has no direction to take, it doesn't need to move
        // otherwise move it toward the point
        if (agentsAvoidanceDirection == Vector3.zero && m_distanceToFocus > m_settings.minDistanceFromFocus + m_settings.distanceFromFocusRange && m_settings.canChase)
        {
            SetDestination(m_focusPoint.position);
        }
        else
        {
            SetDestination(transform.position + m_direction * 1f);
        }
    }

    // DIRECTIONS

    Vector3 GetFocusDirection()
    {
        float distance = m_distanceToFocus;
        Vector3 focusPos = m_focusPoint.position;

        // circle around player
        if (m_settings.behaviour == CrowdAgentSettings.Behaviour.Circle)
        {
            return CircleTarget();
        }

        // if the agents isn't close nor far from player, it does not need to change direction
        if (distance >= m_settings.minDistanceFromFocus - m_settings.distanceFromFocusRange && distance <= m_settings.minDistanceFromFocus + m_settings.distanceFromFocusRange)
        {
            return Vector3.zero;
        }

        // computes the direction
        Vector3 ret = (focusPos - transform.position).normalized;

        // if the agent is chased by the player
        if (distance < m_settings.minDistanceFromFocus)
        {
            // if it can run away, it goes the opposite way
            // otherwise it shouldn't move
            if (m_settings.canFlee)
            {
                ret *= -1f;
            }
            else
            {
                ret = Vector3.zero;
            }
        }
        // if the agent chase the player
        else
        {
            // if the agent shouldn't move, its direction is zero
            // or if the player isn't visible
            if (!m_settings.moveTowardsFocusPoint || !m_settings.canChase)
            {
                ret = Vector3.zero;
            }
        }

        return ret;
    }

    Vector3 CircleTarget()
    {
        float angle = 360f * (index / (float)maxIndex);

        Vector3 dir = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
        Vector3 target = m_focusPoint.position + dir.normalized * m_settings.minDistanceFromFocus;

        float dist = Vector3.Distance(transform.position, target);

        // if close
        if (dist <= m_settings.distanceFromFocusRange)
        {
            return Vector3.zero;
        }

        Vector3 ret = (target - transform.position).normalized;
        Debug.DrawLine(transform.position, target);
       
        return ret;
    }

    float GetSpeed()
    {
        float distance = Vector3.Distance(transform.position, m_focusPoint.position);
        if (distance < m_settings.minDistanceFromFocus)
        {
            float interp = 1f - (distance / m_settings.minDistanceFromFocus);
            return Mathf.Lerp(m_settings.baseSpeed, m_settings.fleeSpeed, interp);
        }

        return m_settings.baseSpeed;
    }
}
