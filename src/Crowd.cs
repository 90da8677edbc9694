/*
 * Gives the crowd's settings object to the base agent manager; SetState and SetImmobile change its
 * behaviour field in place.
 */
using UnityEngine;

public class Crowd : AgentsManager
{
    [SerializeField]
    private CrowdAgentSettings m_settings;

    // -----------------------------

    protected override AgentSettings GetSettings()
    {
        return m_settings;
    }

    public void SetState(CrowdAgentSettings.Behaviour behaviour)
    {
        m_settings.behaviour = behaviour;
    }

    public void SetImmobile()
    {
        SetState(CrowdAgentSettings.Behaviour.Immobile);
    }
}
