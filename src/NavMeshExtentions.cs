/*
 * Measures how far a NavMeshAgent has to travel by summing the straight segments between path
 * corners. It uses either the agent's current path or a freshly calculated path to another
 * position.
 */
using UnityEngine;
using UnityEngine.AI;

public static class NavMeshExtentions
{
    /// <summary>
    /// Get remaining distance of NavmeshAgent (Work for Partial path too).
    /// </summary>
    /// <param name="agent"></param>
    /// <returns></returns>
    public static float ExactRemainingDistance(this NavMeshAgent agent)
    {

        var path = agent.path;
        // An agent without a computed path has no corners, so the distance is zero.
        if (path.corners.Length == 0)
            return 0f;
        // Corners run from the path start to its end. For example, corners (0,0,0), (3,0,0) and
        // (3,0,4) give 3 + 4 = 7.
        Vector3 previousPoint = path.corners[0];
        float distance = 0f;
        for (int i = 1; i < path.corners.Length; i++)
        {
            Vector3 point = path.corners[i];
            distance += Vector3.Distance(previousPoint, point);
            previousPoint = point;
        }

        return distance;
    }

    /// <summary>
    /// Get remaining distance of navmeshAgent from a certain position 
    /// </summary>
    /// <param name="agent"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public static float ExactRemainingDistance(this NavMeshAgent agent, Vector3 position)
    {
        var previousDestination = agent.destination;
        var path = new NavMeshPath();
        // -1 signals that no path to the position could be calculated, which keeps it distinct
        // from a valid zero-length path.
        if (!agent.CalculatePath(position, path))
            return -1;
        agent.destination = previousDestination;
        Vector3 previousPoint = path.corners[0];
        float distance = 0f;
        for (int i = 1; i < path.corners.Length; i++)
        {
            Vector3 point = path.corners[i];
            distance += Vector3.Distance(previousPoint, point);
            previousPoint = point;
        }

        return distance;
    }

}
