/*
 * Coordinates all footballer agents. Each frame it finds the path node nearest the ball, shifts it
 * by targetNodeAdd, and gives every agent the following node as its pass target. It then picks the
 * agent nearest the ball to chase it, skipping the last shooter, and stands everyone down when the
 * player is near the ball. A shot sends every agent to Waiting and clears forced targets. Update
 * reads the node and candidate lists that SpecificStart builds.
 */
using UnityEngine;
using System.Linq;

public class Footballers : AgentsManager
{
    [SerializeField]
    private FootballerAgentSettings m_settings = null;

    Transform m_currentNode = null;
    FootballerAgent m_chasingPlayer;
    Transform[] m_nodes;

    GenericAgent[] m_agentsWithoutLastShooter;

    GameObject m_player = null;

    int nearestNode = 0;

    public int targetNodeAdd = 0;

    protected override AgentSettings GetSettings()
    {
        return m_settings;
    }

    protected override void SpecificStart()
    {
        if (m_settings.path != null)
        {
            m_nodes = new Transform[m_settings.path.childCount];
            int i = 0;
            // Path nodes are the path transform's direct children, in hierarchy order.
            foreach (Transform child in m_settings.path)
            {
                m_nodes[i] = child;
                ++i;
            }
        }

        for (int i = 0; i < agents.Count; ++i)
        {
            ((FootballerAgent)agents[i]).shoot += OnShoot;
        }

        // At the start every agent may chase.
        m_agentsWithoutLastShooter = agents.ToArray();

        if (m_settings.awareOfPlayer)
        {
            m_player = GameObject.FindGameObjectWithTag("Player");
        }
    }

    void OnShoot()
    {
        // Excludes the agent that just shot from the next chase unless it is the only agent;
        // m_chasingPlayer still holds the shooter here, so it is cleared only afterwards.
        m_agentsWithoutLastShooter = agents.Where(x => x != m_chasingPlayer || agents.Count == 1).ToArray();
        m_chasingPlayer = null;

        for (int i = 0; i < agents.Count; ++i)
        {
            FootballerAgent agent = (FootballerAgent)agents[i];
            agent.state = FootballerAgent.State.Waiting;
            agent.forcedTarget = null;
        }
    }

    public void SetForcedTarget(Transform target)
    {
        for (int i = 0; i < agents.Count; ++i)
        {
            ((FootballerAgent)agents[i]).forcedTarget = target;
        }
    }

    private void Update()
    {
        NodeUpdate();
        ChasingPlayerUpdate();
    }

    void NodeUpdate()
    {
        if (m_nodes == null)
        {
            return;
        }

        // get the nearest node to the ball
        Vector3 ballPos = m_settings.ball.position;
        ballPos.y = 0f;
        int id = GetNearest(m_nodes, ballPos);
        // E.g. nearest node 3 with targetNodeAdd 1 and 5 nodes gives node 4; the result is clamped
        // to the valid indices.
        id = Mathf.Clamp(id + targetNodeAdd, 0, m_nodes.Length - 1);
        SetNextNode(id);
    }

    void SetNextNode(int node)
    {
        // Targets are reassigned only when the current node changes.
        if (m_currentNode == m_nodes[node])
        {
            return;
        }

        m_currentNode = m_nodes[node];

        for (int i = 0; i < agents.Count; ++i)
        {
            FootballerAgent agent = (FootballerAgent)agents[i];
            // The last node has no successor, so agents get a null target and never aim for a
            // node.
            agent.target = node + 1 >= m_nodes.Length ? null : m_nodes[node + 1];
        }
    }

    void ChasingPlayerUpdate()
    {
        Vector3 ballPos = m_settings.ball.position;
        ballPos.y = 0f;

        FootballerAgent newPlayer = null;

        // Without a player the distance is MaxValue, so the player never counts as near the ball.
        float distBallPlayer = m_player != null ? Vector3.Distance(m_settings.ball.position, m_player.transform.position) : float.MaxValue;

        // if the player is not waiting alone for the ball on the field
        if (!(m_settings.awareOfPlayer && m_player != null && distBallPlayer < m_settings.playerIsChasingDistance) && m_agentsWithoutLastShooter.Length > 0)
        {
            // Picks the candidate nearest the ball's ground position; on ties the earlier agent
            // wins.
            int id = GetNearest(m_agentsWithoutLastShooter.Select(x=>x.transform).ToArray(), ballPos);
            newPlayer = m_agentsWithoutLastShooter[id] as FootballerAgent;
        }

        // A null chaser stops all chasing, e.g. while the player is within playerIsChasingDistance
        // of the ball.
        SetChasingPlayer(newPlayer);
    }


    void SetChasingPlayer(FootballerAgent player)
    {
        // With the same chaser, only its ChasingBall state is restored if something else changed
        // it; the other agents are left alone.
        if (m_chasingPlayer == player)
        {
            if (m_chasingPlayer != null && m_chasingPlayer.state != FootballerAgent.State.ChasingBall)
            {
                m_chasingPlayer.state = FootballerAgent.State.ChasingBall;
            }

            return;
        }

        m_chasingPlayer = player;
        // A new chaser first sends every agent back to WaitingForBall; agents still in a reaction
        // pause ignore this because of the state setter's timer check.
        for (int i = 0; i < agents.Count; ++i)
        {
            ((FootballerAgent)agents[i]).state = FootballerAgent.State.WaitingForBall;
        }

        if (player != null)
        {
            player.state = FootballerAgent.State.ChasingBall;
        }
    }

    /// <summary>
    /// Returns 0 for an empty array.
    /// </summary>
    int GetNearest(Transform[] input, Vector3 point)
    {
        int id = 0;
        float nearest = float.MaxValue;

        for (int i = 0; i < input.Length; ++i)
        {
            float dist = Vector3.Distance(input[i].position, point);
            if (dist < nearest)
            {
                nearest = dist;
                id = i;
            }
        }

        return id;
    }

    public void SetActive(bool _enabled)
    {
        if (!_enabled)
        {
            // Disabling destroys the agent components and clears the list instead of just
            // disabling them.
            KillAll();
            return;
        }

        for (int i = 0; i < agents.Count; ++i)
        {
            agents[i].enabled = _enabled;
        }

        enabled = _enabled;
    }

    public void KillAll()
    {
        for (int i = 0; i < agents.Count; ++i)
        {
            Destroy(agents[i]);
        }
        agents.Clear();
        m_agentsWithoutLastShooter = agents.ToArray();

        enabled = false;
    }
}
