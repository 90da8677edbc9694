/*
 * Turns off this object's NavMeshAgent once it has arrived. Setting PosFocus arms a check. Update
 * disables the agent within 2 units of that point when the CharacterMotor reports it is not
 * moving, then disarms until PosFocus is set again.
 */
using UnityEngine;
using UnityEngine.AI;

public class SetObstacle : MonoBehaviour
{
    bool checkDistance;

    Vector3 pos;
    public Vector3 PosFocus
    {
        get { return pos; }
        set
        {
            checkDistance = true;
            pos = value;
        }
    }
    NavMeshAgent agent;
    CharacterMotor characterMotor;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        characterMotor = GetComponent<CharacterMotor>();
    }
    void Update()
    {
        
        if (checkDistance && Vector3.Distance(transform.position, pos) < 2f && !characterMotor.m_isMoving)
        {
            agent.enabled = false;
            checkDistance = false;
        }
    }
}
