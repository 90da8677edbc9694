/*
 * Drives a goalkeeper on a NavMeshAgent. Each frame it either holds its base position or chases a
 * nearby ball, turns to face the ball, and shoots the ball toward shootAt when it is close and
 * low. The mode is chosen at the end of Update from the ball's distance to basePosition, so each
 * frame acts on the previous frame's choice. A countdown field limits how often it can shoot.
 */
using System;
using UnityEngine;
using AI = UnityEngine.AI;

[RequireComponent(typeof(AI.NavMeshAgent))]
public class Goal : MonoBehaviour
{
    #region STATE
    private enum State
    {
        Waiting,
        ChasingBall
    }
    #endregion

    #region SERIALIZED_FIELDS
    [Header("Settings")]
    public float speed = 7f;
    public float defenseZone = 10f;
    public float lookAtAttenuation = 3f;
    public float controlStrength = 3f;
    public float minStrengthShoot = 3f;
    public float maxStrengthShoot = 40f;
    public float maxStrengthShootDistance = 22f;
    public float maxYDirShoot = 15f;
    public AnimationCurve YDirFunctionHeight = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public Ball ball;
    public Transform basePosition;
    public Transform shootAt;
    #endregion

    #region CONSTS
    private const float m_frontOfAngle = 70f;
    private const float m_shootDistance = 1f;
    private const float m_maxHeightShoot = 1f;
    #endregion

    #region FIELDS
    private AI.NavMeshAgent m_agent;
    private State m_state;
    private float m_delayBeforeAnotherShoot;
    #endregion

    #region MONOBEHAVIOUR
    private void Awake()
    {
        m_agent = GetComponent<AI.NavMeshAgent>();
        // Rotation is handled in Update by turning toward the ball, so the agent must not steer
        // it.
        m_agent.updateRotation = false;
        m_agent.speed = speed;
    }

    private void SetDestination(Vector3 position)
    {
        m_agent.SetDestination(position);
    }

    private void Update()
    {
        if (ball == null) return;

        if (m_delayBeforeAnotherShoot > 0f)
            m_delayBeforeAnotherShoot -= Time.deltaTime;

        switch (m_state)
        {
            case State.Waiting:
                WaitingUpdate();
                break;
            case State.ChasingBall:
                ChasingBallUpdate();
                break;
        }

        Quaternion targetRot = Quaternion.LookRotation((ball.position - transform.position).normalized, transform.up);
        // Eases toward facing the ball; a higher lookAtAttenuation turns faster.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * lookAtAttenuation);

        m_state = Vector3.Distance(ball.position, basePosition.position) < defenseZone ? State.ChasingBall : State.Waiting;
    }
    #endregion

    #region FUNCTIONS
    private void WaitingUpdate()
    {
        // Outside a 2-unit tolerance it walks back; inside it targets its own position so it
        // stops.
        if (Vector3.Distance(transform.position, basePosition.position) > 2f)
        {
            SetDestination(basePosition.position);
        }
        else
        {
            SetDestination(transform.position);
        }
    }

    private void ChasingBallUpdate()
    {
        // A fast ball (over 5 units per second) is not approached directly; only the sideways term
        // below is kept.
        Vector3 towardBall = ball.velocity.magnitude > 5f ? Vector3.zero : ball.position - transform.position;
        // The ball's local x, turned back into a world offset below, makes the keeper also slide
        // sideways toward the ball.
        Vector3 towardEnemyGoal = Vector3.right * transform.InverseTransformPoint(ball.position).x;
        towardBall += transform.TransformDirection(towardEnemyGoal);
        towardBall.y = 0f;
        towardBall.Normalize();
        // The destination is one flat unit ahead in the combined direction and is re-set every
        // frame.
        SetDestination(transform.position + towardBall);

        float distance = Vector3.Distance(transform.position, ball.position);
        if (distance < m_shootDistance && m_delayBeforeAnotherShoot <= 0f)
        {
            if (transform.InverseTransformPoint(ball.position).y < m_maxHeightShoot)
            {
                // The cooldown takes the 1-unit shoot distance constant as a time, which Update
                // counts down in seconds.
                m_delayBeforeAnotherShoot = m_shootDistance;

                Vector3 dir = Vector3.zero;
                float strength = 0f;

                if (IsInFrontOf(shootAt.position))
                {
                    float distanceFromShootTarget = Vector3.Distance(transform.position, shootAt.position);
                    // Mathf.Lerp clamps, so targets beyond maxStrengthShootDistance get
                    // maxStrengthShoot; for example, 11 units away gives 3 + 0.5 * 37 = 21.5.
                    strength = Mathf.Lerp(minStrengthShoot, maxStrengthShoot, distanceFromShootTarget / maxStrengthShootDistance);
                    dir = shootAt.position - ball.position;
                    // Lift grows with relative strength through the curve; with the default linear
                    // curve, 21.5 / 40 gives y ≈ 8.1 before normalizing.
                    dir.y = Mathf.Lerp(0f, maxYDirShoot, YDirFunctionHeight.Evaluate(strength / maxStrengthShoot));
                }
                else
                {
                    // When the target is more than 70 degrees off forward, the keeper makes a flat
                    // pass at controlStrength instead.
                    dir = shootAt.position - transform.position;
                    dir.y = 0f;
                    strength = controlStrength;
                }
                dir.Normalize();

                ball.ResetSpeed();
                ball.Shoot(dir, strength);
            }
        }
    }

    private bool IsInFrontOf(Vector3 position)
    {
        Vector3 dir = position - transform.position;
        dir.y = 0f;
        float angle = Vector3.Angle(transform.forward, dir);
        // Uses the flat angle only; anything within 70 degrees either side of forward counts as in
        // front.
        return angle < m_frontOfAngle;
    }
    #endregion
}
