/*
 * Kicks the ball when it is within one unit and less than one unit high in local space, at most
 * once per second. Shoot aims at a random player from otherPlayersParent's children standing
 * within 50 degrees of forward, scaling strength and lift by distance. With no such player, it
 * shoots straight ahead with a small random lift. Start collects the children once, so children
 * added later are never targeted.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public Ball ball;

    [Header("Settings")]
    public float straightShootStrength = 15.0f;
    [Range(0, 10)]
    public float limitStraightShootYDir = 0.5f;
    [ConditionalHide("otherPlayersParent", hideInInspector = true)]
    public float minStrengthShoot = 3.0f;
    [ConditionalHide("otherPlayersParent", hideInInspector = true)]
    public float maxStrengthShoot = 40.0f;
    [ConditionalHide("otherPlayersParent", hideInInspector = true)]
    public float maxStrengthShootDistance = 22.0f;
    [ConditionalHide("otherPlayersParent", hideInInspector = true)]
    public float maxYDirShoot = 15.0f;
    [ConditionalHide("otherPlayersParent", hideInInspector = true)]
    public AnimationCurve YDirFunctionStrength = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public Transform otherPlayersParent;
    private Transform[] m_otherPlayers;
    private float m_delayBeforeAnotherShoot;

    private const float m_frontOfAngle = 50.0f;
    private const float m_shootDistance = 1.0f;
    private const float m_maxHeightShoot = 1.0f;

    private void Start()
    {
        if(otherPlayersParent != null)
        {
            m_otherPlayers = new Transform[otherPlayersParent.childCount];

            int count = 0;
            foreach(Transform t in otherPlayersParent)
            {
                m_otherPlayers[count] = t;
                count++;
            }
        }
    }

    public void Update()
    {
        // Keeps decreasing below zero; only its sign is checked.
        m_delayBeforeAnotherShoot -= Time.deltaTime;

        float dist = Vector3.Distance(transform.position, ball.position);

        if(dist < m_shootDistance)
        {
            // Height relative to this transform, so a ball well above it is ignored.
            if(transform.InverseTransformPoint(ball.position).y < m_maxHeightShoot)
            {
                Shoot();
            }
        }
    }

    private void Shoot()
    {
        if(m_delayBeforeAnotherShoot > 0.0f)
        {
            return;
        }

        // The cooldown restarts only when a shot actually happens.
        m_delayBeforeAnotherShoot = 1.0f;

        List<Vector3> directions = new List<Vector3>();
        if (m_otherPlayers != null)
        {
            for (int i = 0; i < m_otherPlayers.Length; i++)
            {
                if (IsInFrontOf(m_otherPlayers[i].position))
                {
                    directions.Add(m_otherPlayers[i].position);
                }
            }
        }


        Vector3 dir = Vector3.zero;
        float strength = 0.0f;

        if(directions.Count == 0)
        {
            dir = transform.forward;
            // Lift is random in [0, limit] before normalising, e.g. a limit of 0.5 with a level
            // forward tilts the shot up to about 26.6 degrees.
            dir.y = Random.value * limitStraightShootYDir;
            strength = straightShootStrength;
        }
        else
        {
            int index = Random.Range(0, directions.Count);

            dir = directions[index] - ball.position;
            float distance = Vector3.Distance(directions[index], ball.position);
            // Lerp clamps its factor: a distance of 11 out of 22 gives 21.5 between 3 and 40, and
            // anything beyond 22 gives 40.
            strength = Mathf.Lerp(minStrengthShoot, maxStrengthShoot, distance / maxStrengthShootDistance);
            // The vertical component is replaced, not added. With strength 21.5 of 40 and the
            // linear curve, y becomes about 8.06 before normalising.
            dir.y = Mathf.Lerp(0.0f, maxYDirShoot, YDirFunctionStrength.Evaluate(strength / maxStrengthShoot));
        }

        // Only the direction is normalised; strength is passed separately.
        dir.Normalize();

        ball.ResetSpeed();
        ball.Shoot(dir, strength);
    }

    private bool IsInFrontOf(Vector3 position)
    {
        Vector3 directionEnemy = position - transform.position;
        // Flattened so height differences do not affect the angle test.
        directionEnemy.y = 0.0f;

        float angleDif = Vector3.Angle(transform.forward, directionEnemy);

        // Strictly under 50 degrees either side of forward, a 100-degree cone.
        return angleDif < m_frontOfAngle;
    }
}
