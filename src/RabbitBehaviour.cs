/*
 * Moves a rabbit that flees the player. Each frame it scores the terriers and runs to the best
 * one, or otherwise steps directly away from the player. It hides or reveals itself as it enters
 * or leaves a terrier. Once the player comes within catchDistance, it stops moving, fires its
 * death trigger and raises OnCatchRabbit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public class RabbitBehaviour : MonoBehaviour
{
    public PlayerController player;

    public RabbitTerrier[] terriers;

    public NavMeshAgent agent;
    public Animator animator;
    public Renderer renderer;

    private PlayMakerFSM rabbitFSM;

    [Header("Debug only")]
    private float distToPlayer;

    //Scoring settings
    public float anglePower = 1;
    public float playerDistPower = 1;
    public float terrierDistPower = 1;
    private const float attractivityMultiplyer = 100;

    //Catch settings
    public UnityEvent OnCatchRabbit;
    public float catchDistance = 0.5f;
    public bool catched;

    // Start is called before the first frame update
    void Start()
    {
        rabbitFSM = GetComponent<PlayMakerFSM>();
    }

    // Update is called once per frame
    void Update()
    {
        // Computed before GetDestination, which uses it to weigh terrier angles.
        distToPlayer = Vector3.Distance(transform.position, player.transform.position);

        if (!catched)
        {
            agent.SetDestination(GetDestination());
            animator.SetFloat("Speed", agent.velocity.magnitude);
        }
        
        // Checked once per frame; once catched is set, it blocks both movement and a second catch.
        if (!catched && distToPlayer < catchDistance)
        {
            OnCatch();
        }
    }

    public void OnCatch()
    {
        catched = true;
        animator.SetTrigger("Die");
        OnCatchRabbit.Invoke();
    }

    public Vector3 GetDestination()
    {
        RabbitTerrier rabTerrier = GetNearestValidTerrier();
        Vector3 destination;
        if (rabTerrier != null)
        {
            destination = rabTerrier;
        }
        else
        {
            destination = transform.position;
            // With no usable terrier, it aims one unit straight away from the player, snapped to
            // the NavMesh within 1 unit, or stays put if no point is found.
            Vector3 samplePos = transform.position + (transform.position - player.transform.position).normalized;

            if (NavMesh.SamplePosition(samplePos, out NavMeshHit hit, 1f, NavMesh.AllAreas))
            {
                destination = hit.position;
            }
        }
        return destination;
    }

    public RabbitTerrier GetNearestValidTerrier()
    {
        // Works on a copy so that sorting does not reorder the terriers array; the array must hold
        // at least one terrier.
        List<RabbitTerrier> validTerriers = new List<RabbitTerrier>(terriers);
        Vector3 rabbitToPlayer = player.transform.position - transform.position;
        for (int i = 0; i < validTerriers.Count; i++)
        {
            if (validTerriers[i].IsPlayerNear())
                validTerriers[i].attractivity = -1f;
            else
            {
                float distance = Vector3.Distance(validTerriers[i], transform.position);
                validTerriers[i].distanceToRabbit = distance;
                float angle = Vector3.Angle(rabbitToPlayer,validTerriers[i] - transform.position);
                // An angle of 0 means the terrier lies toward the player and 180 means directly
                // away. As the player moves from 1 to 10 units off, the term blends toward 1, so
                // direction stops mattering.
                float normalizedAngle = Mathf.Lerp(angle / 180, 1, Mathf.InverseLerp(1, 10, distToPlayer));
                // customPow(3, 1) = 3, so an angle term of 0.5 with both powers at 1 scores 0.5 /
                // 3 * 100 ≈ 16.7.
                float attractivity = Mathf.Pow(normalizedAngle,anglePower) / customPow(distance, terrierDistPower);
                attractivity *= attractivityMultiplyer;
                validTerriers[i].SetAttractivity(attractivity);
            }
        }
        validTerriers.Sort((a, b) => b.attractivity.CompareTo(a.attractivity));
        // Every terrier except the best is marked empty, which reveals the rabbit if it was inside
        // one.
        for (int i = 1; i < validTerriers.Count; i++)
        {
            validTerriers[i].ContainRabbit(false);
        }
        if (validTerriers[0].distanceToRabbit < 0.5f)
        {
            validTerriers[0].ContainRabbit(true);
        }

        // Scores below 1, including the -1 given to rejected terriers, mean no terrier is chosen.
        if (validTerriers[0].attractivity < 1f)
        {
            return null;
        }
        return validTerriers[0];
    }

    public void Hide()
    {
        renderer.enabled = false;
        if(rabbitFSM != null)
        {
            rabbitFSM.SendEvent("RabbitDig");
        }
    }

    public void Reveal()
    {
        renderer.enabled = true;
        if (rabbitFSM != null)
        {
            rabbitFSM.SendEvent("RabbitRun");
        }
    }

    private float customPow(float value, float power)
    {
        return Mathf.Pow(value + 1, power) - 1;
    }
}
