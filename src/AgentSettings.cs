/*
 * Serializable base for the settings that managers pass to agents in Init.
 */
using UnityEngine;
using System;

[Serializable]
public abstract class AgentSettings
{
    
}
