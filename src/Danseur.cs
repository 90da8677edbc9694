/*
 * Moves one dancer between a waiting spot and a dance spot. SwitchState sets navigation and
 * animation for the new state, and Update polls the distance to the target spot to finish a move.
 * Arriving switches the dancer to Dance or Waiting, and both of those report to the owning Binome;
 * starting a move sets the pair to Move. Start must have found the NavMeshAgent on the first child
 * before SwitchState does anything.
 */
using UnityEngine;
using UnityEngine.AI;

public class Danseur : MonoBehaviour
{
    public Animator animator;
    public CharacterMotor characterMotor;
    public Transform posDance;
    public Transform posWait;
    public GameObject human;

    public Binome binome;

    private NavMeshAgent agent;
    private NavMeshObstacle obstacle;

    public enum State
    {
        Waiting,
        Dance,
        GoingToDance,
        GoingToWait
    }

    public State state;

    public void SwitchState(State stateFocus)
    {
        // Calls made before Start, or while the object is inactive, are ignored and leave the
        // state unchanged.
        if (gameObject.activeSelf == false) { return; }
        if (agent == null) return;
        if (stateFocus != state)
        {
            state = stateFocus;
            switch (stateFocus)
            {
                // The new state is stored before the pair is checked, so CheckDanseursState
                // already sees this dancer as Waiting or Dance.
                case State.Waiting:
                    binome.CheckDanseursState();

                    // While waiting, the agent is turned off and the obstacle on, so other agents
                    // path around the standing dancer.
                    agent.enabled = false;
                    obstacle.enabled = true;
                    break;
                case State.Dance:
                    animator.SetBool("Dance", true);
                    binome.CheckDanseursState();
                    break;
                case State.GoingToDance:
                    agent.enabled = true;
                    obstacle.enabled = false;

                    characterMotor.SetPositionAndRotationDestination(posDance);
                    binome.state = Binome.State.Move;
                    break;
                case State.GoingToWait:
                    animator.SetBool("Dance", false);
                    
                    characterMotor.SetPositionAndRotationDestination(posWait);
                    binome.state = Binome.State.Move;
                    break;
            }
        }
    }

    void CheckState() {
        switch (state)
        {
            case State.GoingToDance:
                // Arrival is judged by the human object's position, within 0.2 units of the spot;
                // it then switches once, because SwitchState ignores a repeat of the current
                // state.
                if (Vector3.Distance(human.transform.position, posDance.position) < 0.2f)
                {
                    SwitchState(State.Dance);
                }
                break;
            case State.GoingToWait:
                if (Vector3.Distance(human.transform.position, posWait.position) < 0.2f)
                {
                    SwitchState(State.Waiting);
                }
                break;
        }
    }

    private void Update()
    {
        CheckState();
    }

    private void Start()
    {
        agent = transform.GetChild(0).gameObject.GetComponent<NavMeshAgent>();
        obstacle = transform.GetChild(0).gameObject.GetComponent<NavMeshObstacle>();
    }
}
