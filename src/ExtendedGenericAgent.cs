/*
 * Adds to GenericAgent a helper that steers away from nearby agents.
 */
using UnityEngine;
using UnityEngine.AI;
public abstract class ExtendedGenericAgent : GenericAgent
{
    /// <summary>
    /// Sums unit vectors pointing away from every other agent closer than the threshold and
    /// normalizes the sum. One neighbour 1 unit to the east with a threshold of 2 gives (-1,0,0).
    /// Equal neighbours to the east and west cancel, and the zero vector is returned.
    /// </summary>
    protected Vector3 GetAgentsAvoidanceDirection(float minDistanceBetweenAgents)
    {
        Vector3 avoidanceDirection = Vector3.zero;
        int count = 0;
        for (int i = 0; i < this.others.Count; i++)
        {
            float distance = Vector3.Distance(this.others[i].position, this.transform.position);
            if(distance >= minDistanceBetweenAgents)
                continue;
            avoidanceDirection += (this.transform.position - this.others[i].position).normalized;
            count++;
        }

        if(avoidanceDirection != Vector3.zero)
            avoidanceDirection.Normalize();

        return avoidanceDirection;
    }
}
