/*
 * Keeps NavMesh agents walking in single file. Element 0 is never steered here; each later agent
 * is sent to a point distance units behind the agent before it, or stopped once it sits close and
 * inside a cone behind it. Steering goes through the agent's CharacterMotor when it has one,
 * otherwise straight to the NavMeshAgent. For that reason followers and followersMotors must stay
 * index-aligned, and the add and remove methods change both together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class QueueLeuLeu : MonoBehaviour
{
    public List<NavMeshAgent> followers = new List<NavMeshAgent>();
    /// <summary>
    /// A null entry means that agent has no CharacterMotor.
    /// </summary>
    private List<CharacterMotor> followersMotors;
    public float distance = 5;
    /// <summary>
    /// Full cone width in degrees. Only half is compared, so 30 allows 15 degrees to either side.
    /// </summary>
    public float toleranceAngle = 30; //cone 

    private void Awake()
    {
        // Built from the inspector list, so every entry in followers must be a valid agent by
        // Awake.
        followersMotors = new List<CharacterMotor>(followers.Count);
        for (int i = 0; i < followers.Count; ++i)
        {
            followersMotors.Add(followers[i].GetComponent<CharacterMotor>());
        }
    }

    void Update()
    {
        //secure index start at 1 because it first the chasee 
        for (int i = 1; i < followers.Count; i++)
        {
            // IsBehind is true unless the agent is both close and inside the cone. The three
            // branches cover the remaining cases: far but inside the cone heads straight for the
            // previous agent, while any case outside the cone heads for the point behind it.
            if (IsBehind(followers[i], followers[i - 1], out var destination, out bool isInDistance, out bool isInAngle))
            {
                //following
                if (!isInDistance && !isInAngle)
                {
                    SetDestination(i, destination);
                }
                else if (!isInDistance && isInAngle)
                {
                    SetDestination(i, followers[i - 1].transform.position);
                }
                else if (isInDistance && !isInAngle)
                {
                    SetDestination(i, destination);
                }
            }
            else //arrive destination
            {
                // Reached only when the agent is within distance and inside the cone.
                StopAgent(i);
            }
        }
    }

    bool IsBehind(NavMeshAgent current, NavMeshAgent previous, out Vector3 destination, out bool isInDistance, out bool isInAngle)
    {
        // The point distance units behind the previous agent. A leader at the origin facing +z
        // with distance 5 gives (0, 0, -5).
        destination = previous.transform.position - previous.transform.forward * distance;

        // Angle between the previous agent's backward direction and the direction from it to the
        // current agent.
        float angleDif = Vector3.Angle((destination - previous.transform.position).normalized, (current.transform.position - previous.transform.position).normalized);

        float d = Vector3.Distance(current.transform.position, previous.transform.position);
        isInDistance = d <= distance;
        isInAngle = angleDif <= toleranceAngle / 2;

        return angleDif > toleranceAngle / 2 || d > distance;
    }

    private void SetDestination(int index, Vector3 destination)
    {
        if (followersMotors[index] != null)
        {
            followersMotors[index].SetDestination(destination);
        }
        else
        {
            followers[index].SetDestination(destination);
        }
    }
    private void StopAgent(int index)
    {
        if (followersMotors[index] != null)
        {
            followersMotors[index].StopImmediately();
        }
        else
        {
            followers[index].isStopped = true;
        }
    }

    public void AddFollower(NavMeshAgent agent)
    {
        // The agent is enabled before it joins the line.
        agent.enabled = true;
        followers.Add(agent);
        followersMotors.Add(agent.GetComponent<CharacterMotor>());
    }
    public void RemoveLastFollower()
    {
        // On an empty list, RemoveAt(-1) throws.
        followers.RemoveAt(followers.Count - 1);
        followersMotors.RemoveAt(followersMotors.Count - 1);
    }
    public void RemoveFollower(NavMeshAgent agent)
    {
        // Only the first match is removed.
        for (int i = 0; i < followers.Count; i++)
        {
            if (followers[i] == agent)
            {
                followers.RemoveAt(i);
                followersMotors.RemoveAt(i);
                break;
            }
        }
    }
}
