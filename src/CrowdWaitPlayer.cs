/*
 * Walks a group of NavMeshAgents toward an end destination ahead of the player while keeping them
 * within reach of the player. Each frame every agent either steps along its own path, walks back
 * to the player when it has drifted too far, or stops and faces the player. A shared avoidance
 * term keeps the agents apart, and each one turns toward where it is going.
 */
using UnityEngine;
using UnityEngine.AI;

public class CrowdWaitPlayer : MonoBehaviour
{

    public Transform player;
    public NavMeshAgent[] agents;
    public Transform endDestination;
    public float maxDistFromPlayer;
    float sqrMaxDist;
    public float distTolerance=20f;
    public float AvoidDist=2f;
    float playerDitToDestination=-1f;
    public bool goNearPlayer = true;
    
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        sqrMaxDist = maxDistFromPlayer * maxDistFromPlayer;

        playerDitToDestination= Vector3.Distance(player.position, endDestination.position);
        
        for (int i=0; i < agents.Length; i++)
        {
            WaitForPlayer(agents[i],agents);
        }
    }

    // The agent will go to the player position if the player goes over the threshold
    void WaitForPlayer(NavMeshAgent agent, NavMeshAgent[] all)
    {
        NavMeshPath path=new NavMeshPath();
        agent.CalculatePath(endDestination.position, path);
        float dist = Vector3.Distance(agent.transform.position, endDestination.position);
        // corners[0] is the agent's own position, so corners[1] is the first waypoint; with no
        // usable path the end destination itself is aimed at.
        Vector3 beyondCorner = path.corners.Length > 1 ? path.corners[1] : endDestination.position;
        Vector3 dirFromAgentToPath = (beyondCorner - agent.transform.position).normalized;
        // Squared distance from the player to a point one unit along the path, compared below
        // against the squared limit.
        float distPlayerBeyondDest = (agent.transform.position + dirFromAgentToPath-player.position).sqrMagnitude;
        float AgentToPlayerTolerated = sqrMaxDist - distPlayerBeyondDest;
        Vector3 dirToLook;


        Quaternion rot = agent.transform.rotation;
        // Positive means that step stays within maxDistFromPlayer, so the agent advances along its
        // path with avoidance.
        if (AgentToPlayerTolerated > 0) {
            Vector3 agentsAvoidanceDirection =GetAgentsAvoidanceDirection(agent,AvoidDist);
            Vector3 desiredDirection = (dirFromAgentToPath + agentsAvoidanceDirection).normalized;
            agent.SetDestination(agent.transform.position+ desiredDirection);
            dirToLook = agent.transform.position + desiredDirection;
        }
        else if (AgentToPlayerTolerated < -distTolerance)
        {
            // More than distTolerance past the squared limit, the agent walks back to the player
            // only if goNearPlayer is set, but it faces the player either way.
            if (goNearPlayer)
            {
                agent.SetDestination(player.position);
            }
            dirToLook = player.position;
        }
        else if(dist> playerDitToDestination)
        {
            Vector3 agentsAvoidanceDirection = GetAgentsAvoidanceDirection(agent,AvoidDist);
            Vector3 desiredDirection = (dirFromAgentToPath + agentsAvoidanceDirection).normalized;
            agent.SetDestination(agent.transform.position + desiredDirection);

            dirToLook = agent.transform.position + desiredDirection;
        }
        else
        {
            agent.SetDestination(agent.transform.position);
            dirToLook = player.position;
        }

        agent.transform.LookAt(dirToLook);
        agent.transform.rotation = Quaternion.Lerp(rot, agent.transform.rotation, Time.deltaTime * 300);
    }
    protected Vector3 GetAgentsAvoidanceDirection(NavMeshAgent agent, float minDistanceBetweenAgents)
    {
        Vector3 ret = Vector3.zero;
        for (int i = 0; i < agents.Length; ++i)
        {
            if (agents[i] == agent)
            {
                continue;
            }
            var dist = Vector3.Distance(agents[i].transform.position, agent.transform.position);
            if(dist >= minDistanceBetweenAgents)
            {
                continue;
            }
            ret += (agent.transform.position - agents[i].transform.position).normalized;
        }
        if(ret != Vector3.zero)
        {
            ret.Normalize();
        }
        return ret;
    }
}
