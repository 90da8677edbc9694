/*
 * Base animator controller that finds a GenericAgent on itself or a parent when enabled and
 * follows that agent's pause. Pausing disables this component and sets the animator's Pause flag.
 */
using UnityEngine;

public abstract class MultipleAgentAnimatorController : AgentAnimatorController
{
    GenericAgent m_agent;

    readonly int m_pauseHash = Animator.StringToHash("Pause");

    protected GenericAgent agent
    {
        get { return m_agent; }
    }

    void OnEnable()
    {
        if (!m_agent)
        {
            m_agent = GetComponentInParent<GenericAgent>();
        }

        if (m_agent)
        {
            m_agent.onPause += OnPause;
        }
    }

    void OnPause(bool value)
    {
        enabled = !value;
        animator.SetBool(m_pauseHash, value);
    }
}
