// Characters as the game's prefabs make them: a CharacterMotor on a NavMeshAgent with an Animator, and the player on top of one.
using UnityEngine;
using UnityEngine.AI;

static class Actors
{
    public static CharacterMotor Walker(GameObject go)
    {
        go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        CharacterMotor motor = go.AddComponent<CharacterMotor>().Set("m_agent", agent);
        motor.m_animator = go.AddComponent<Animator>();
        return motor;
    }

    public static PlayerController Player(Vector3 position)
    {
        CharacterMotor motor = Walker(new GameObject("Player") { tag = "Player" });
        motor.transform.position = position;
        return motor.gameObject.AddComponent<PlayerController>().Set("m_motor", motor);
    }
}
