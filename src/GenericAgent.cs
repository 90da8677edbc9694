/*
 * Base for NavMeshAgent-driven agents. The component stays disabled from Awake until Init supplies
 * settings and the transforms of the other agents. SetPause then toggles enabled and raises
 * onPause, and subclasses extend SpecifiAwake and SpecificInit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.AI;
using System;


[RequireComponent(typeof(NavMeshAgent))]
public abstract class GenericAgent : MonoBehaviour
{
    public event Action<bool> onPause;
    private NavMeshAgent m_agent;
    protected NavMeshAgent navMeshAgent { get { return this.m_agent; } }
    private List<Transform> m_others;
    protected List<Transform> others { get { return this.m_others; } }
	[HideInInspector]
	public int index = -1;
	public int maxIndex = -1;

    void Awake()
    {
        this.m_agent = this.GetComponent<NavMeshAgent>();
        // Starting disabled keeps this component's Unity update callbacks from running before Init
        // has filled the others list that subclasses read.
        this.enabled = false;
        this.SpecifiAwake();
    }

    protected virtual void SpecifiAwake()
    {
    }

    public void Init(AgentSettings settings, Transform[] others)
    {
        // The array is copied into a private list, so AddOther and RemoveOther change only this
        // agent's view.
        this.m_others = others.ToList();
        this.enabled = true;
        this.SpecificInit(settings, others);
    }

    protected virtual void SpecificInit(AgentSettings settings, Transform[] others)
    {
    }

    public void SetPause(bool value)
    {
        // Pausing disables the component, so its Unity update callbacks stop. Listeners on onPause
        // are still told the new state.
        this.enabled = !value;
        if(this.onPause != null)
        {
            this.onPause(value);
        }        
    }

    public void AddOther(Transform other)
    {
        if(this.m_others.Contains(other)) return;
        this.m_others.Add(other);
    }

    public void RemoveOther(Transform other)
    {
        this.m_others.Remove(other);
    }
}
