/*
 * Owns a serialized list of agents and keeps, for every agent, the list of the other agents'
 * transforms and its index in step as agents are launched, added or removed. Start optionally
 * launches all agents, possibly paused, then assigns indexes and runs SpecificStart. Subclasses
 * supply the settings object that each Init receives through GetSettings.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public abstract class AgentsManager : MonoBehaviour
{
    [SerializeField]
    private List<GenericAgent> m_agents;
    protected List<GenericAgent> agents { get { return this.m_agents; } }

    [Header("Settings")]
    public bool initAtStart = true;
    [ConditionalHide("initAtStart", true, false)]
    public bool pauseAtStart;


    void Start()
    {
        if(this.initAtStart)
        {
            this.Launch(this.pauseAtStart);
        }
        //Indexs
        this.SetAgentsIndexs();
        
        this.SpecificStart();
    }

    protected virtual void SpecificStart()
    {
    }

    public void Launch()
    {
        this.Launch(false);
    }
	public void Launch(bool pause)
    {
        for (int i = 0; i < this.m_agents.Count; i++)
        {
            // Each agent receives every transform except its own. The comparison is by reference,
            // so an agent never appears in its own list.
            Transform[] others = this.m_agents.Where(x => x != this.m_agents[i]).Select(x => x.transform).ToArray();
            this.m_agents[i].Init(this.GetSettings(), others);
            this.m_agents[i].SetPause(pause);
        }
    }

    public void SetPause(bool value)
    {
        for (int i = 0; i < this.m_agents.Count; i++)
        {
            this.m_agents[i].SetPause(value);
        }
    }

    public void AddAgent(GenericAgent agent)
    {
        // Adding an agent twice is ignored. The existing agents learn about the newcomer before it
        // joins the list, so no agent is ever told about itself.
        if(m_agents.Contains(agent)) return;

        for (int i = 0; i < this.m_agents.Count; i++)
        {
            this.m_agents[i].AddOther(agent.transform);
        }

        this.m_agents.Add(agent);
        agent.Init(GetSettings(), this.m_agents.Where(x=>x != agent).Select(x=>x.transform).ToArray());


        //Indexs
        this.SetAgentsIndexs();
    }

    public void RemoveAgent(GenericAgent agent)
    {
        if(!this.m_agents.Contains(agent)) return;
        // Only the remaining agents drop the removed transform. The removed agent keeps its own
        // list unchanged.
        this.m_agents.Remove(agent);
        for (int i = 0; i < this.m_agents.Count; i++)
        {
            this.m_agents[i].RemoveOther(agent.transform);
        }

        //Indexs
        this.SetAgentsIndexs();
    }

    /// <summary>
    /// Indexes follow list order and maxIndex equals the count. After a removal, every later
    /// agent's index shifts down by one.
    /// </summary>
    private void SetAgentsIndexs()
    {
        for (int i = 0; i < this.agents.Count; i++)
        {
            this.agents[i].index = i;
            this.agents[i].maxIndex = this.agents.Count;
        }
    }
    protected abstract AgentSettings GetSettings();

}
