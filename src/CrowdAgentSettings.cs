/*
 * Serializable tuning for crowd agents: a focus point, steering weights, speeds and distances. A
 * behaviour mode sets derived flags that decide whether agents may flee or chase.
 */
using UnityEngine;

[System.Serializable]
public class CrowdAgentSettings : AgentSettings
{
    public enum Behaviour
    {
        Fleeing,
        Chasing,
        Both,
        Circle,
        Immobile
    }

    public Transform focusPoint = null;
    public bool keepLookingAtFocusPoint = false;

    // -----------------------------

    [Header("Behavior")]
    public bool moveTowardsFocusPoint = true;
    [Range(0f, 1f)]
    public float agentsAvoidanceWeight = 1f;
    [Range(0f, 1f)]
    public float focusWeight = 0.7f;

    // -----------------------------

    [Header("Speeds")]
    public float baseSpeed = 6f;
    public float fleeSpeed = 15f;
    public float acceleration = 13f;
    public float angularSpeed = 160f;
    public float lookAtAttenuation = 3f;

    // -----------------------------

    [Header("Distances")]
    public float minDistanceBetweenAgents = 1.5f;
    public float minDistanceFromFocus = 8f;
    /// <summary>
    /// Width of the tolerance band on each side of minDistanceFromFocus; with the defaults the band
    /// spans 6 to 10 units.
    /// </summary>
    public float distanceFromFocusRange = 2f;

    // -----------------------------

    public Behaviour behaviour = Behaviour.Both;

    /// <summary>
    /// Both and Circle allow fleeing and chasing, Fleeing only flees, Chasing only chases, and
    /// Immobile allows neither.
    /// </summary>
    public bool canFlee
    {
        get
        {
            return behaviour == Behaviour.Fleeing || behaviour == Behaviour.Both || behaviour == Behaviour.Circle;
        }
    }

    public bool canChase
    {
        get
        {
            return behaviour == Behaviour.Chasing || behaviour == Behaviour.Both || behaviour == Behaviour.Circle;
        }
    }
}
