/*
 * Drives one footballer through three states. WaitingForBall keeps it in a distance band from the
 * ball and away from teammates. ChasingBall runs it to the ball and shoots toward a teammate in
 * front of it. Waiting pauses it for a random reaction time after a shot. The Footballers manager
 * sets state, target and forcedTarget from outside, and the shoot event reports a pass. Every
 * frame the navmesh settings are reapplied and the body turns smoothly toward the ball.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FootballerAgent : ExtendedGenericAgent
{
    public enum State
    {
        WaitingForBall,
        ChasingBall,
        Waiting
    }

    FootballerAgentSettings m_settings = null;

    public Transform target { get; set; }
    public Transform forcedTarget { get; set; }

    /// <summary>
    /// Reaction countdown for the Waiting state; while it is positive the state setter ignores
    /// every change except to ChasingBall.
    /// </summary>
    float m_timer = 0f;
    State m_state = State.WaitingForBall;

    /// <summary>
    /// Half-angle in degrees of the cone IsInFrontOf accepts, so the cone covers 140 degrees in
    /// total.
    /// </summary>
    const float m_frontOfAngle = 70;

    /// <summary>
    /// Set by WaitingForBall when the agent had no direction to move; only then does entering
    /// Waiting start a reaction timer.
    /// </summary>
    bool m_needToWait = false;

    float m_delayBeforeAnotherShoot = 0f;
    const float m_shootDistance = 1f;
    const float m_maxHeightShoot = 1f;
    bool m_aimForTarget = false;

    /// <summary>
    /// Count of consecutive control touches, which are shots made with no teammate in front; each
    /// touch raises the strength of the next one.
    /// </summary>
    int m_controls = 0;

    const float m_followBallHeight = 2f;
    const float m_followBallDistance = 10f;

    public event Action shoot;

    const float m_accelerationAttenuation = 3f;

    public State state
    {
        set
        {
            // A pending reaction timer blocks any switch to Waiting or WaitingForBall, e.g. from
            // OnShoot or from the manager changing chaser.
            if (m_timer > 0f && value != State.ChasingBall)
            {
                return;
            }

            // Setting the same state again still resets the timer and reruns OnChangeState.
            m_timer = 0f;
            m_state = value;
            OnChangeState(value);
        }

        get
        {
            return m_state;
        }
    }

    public Transform ball
    {
        get { return m_settings.ball.transform; }
    }

    protected override void SpecificInit(AgentSettings settings, Transform[] others)
    {
        m_settings = (FootballerAgentSettings)settings;
        RefreshSettings();
        // Rotation is handled in Update by turning toward the ball, not by the navmesh agent.
        navMeshAgent.updateRotation = false;
    }

    void RefreshSettings()
    {
        navMeshAgent.speed = m_settings.speed;
        navMeshAgent.angularSpeed = m_settings.angularSpeed;
        navMeshAgent.acceleration = m_settings.acceleration;
    }

    void SetDestination(Vector3 target)
    {
        navMeshAgent.SetDestination(target);
    }

    void OnChangeState(State newState)
    {
        switch (newState)
        {

            case State.WaitingForBall:
                navMeshAgent.acceleration = m_settings.acceleration;
                navMeshAgent.isStopped = false;
                break;

            case State.ChasingBall:
                m_controls = 0;
                m_needToWait = false;
                navMeshAgent.acceleration = 0.5f;
                navMeshAgent.isStopped = false;

                // should i shoot to the next enemy?
                m_aimForTarget = UnityEngine.Random.value < m_settings.chanceToShootTowarsNextNode && target != null;
                break;

            case State.Waiting:
                if (m_needToWait)
                {
                    m_timer = UnityEngine.Random.Range(0f, m_settings.maxReactionTimeAfterShoot);
                    navMeshAgent.isStopped = true;
                }
                else
                {
                    // With no need to wait, Waiting passes straight to WaitingForBall; the nested
                    // set goes through because m_timer is still zero.
                    state = State.WaitingForBall;
                }
                break;
        }
    }

    void Update()
    {
        // Speed, angular speed and acceleration are copied from the settings every frame, so edits
        // to the settings apply at once.
        RefreshSettings();

        if (m_delayBeforeAnotherShoot > 0f)
        {
            m_delayBeforeAnotherShoot -= Time.deltaTime;
        }

        switch (m_state)
        {
            case State.WaitingForBall:
                WaitingForBall();
                break;

            case State.ChasingBall:
                ChasingBall();
                break;

            case State.Waiting:
                Waiting();
                break;
        }

        Vector3 focusPointDirection = m_settings.ball.position - transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(focusPointDirection.normalized, transform.up);
        transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * m_settings.lookAtAttenuation);
    }

    void WaitingForBall()
    {
        Vector3 direction = Vector3.zero;

        // Ball position in the agent's local space; its y is how high the ball is above the agent.
        Vector3 ballLocalPos = transform.InverseTransformPoint(m_settings.ball.position);
        float distance = Vector3.Distance(m_settings.ball.position, transform.position);

        // if the ball is really close, follow its hitting direction 
        if (ballLocalPos.y > m_followBallHeight && distance < m_followBallDistance)
        {
            // With the ball more than 2 units above the agent and within 10 units, the agent runs
            // along the ball's flight heading instead of holding its spacing.
            direction = m_settings.ball.direction;
        }
        // otherwise just keep a certain distance between ball and other NavMeshAgents on field
        else
        {
            direction = GetDestinationDirection() * m_settings.destinationDirectionWeight;
            direction += GetAgentsAvoidanceDirection(m_settings.minDistanceBetweenAgents) * m_settings.agentsAvoidanceWeight;
            direction.Normalize();
        }

        // A zero direction means the agent is already in its band and clear of teammates; on the
        // next shot this makes Waiting pause it.
        m_needToWait = direction == Vector3.zero;

        // The destination is one unit ahead, so the agent only ever steps in the chosen direction.
        SetDestination(transform.position + direction);
    }

    void ChasingBall()
    {
        navMeshAgent.acceleration = Mathf.Lerp(navMeshAgent.acceleration, m_settings.acceleration, m_accelerationAttenuation * Time.deltaTime);
        // if the ball is really close, ie it is in the air and little by little that fall on the ground
        Vector3 direction = transform.InverseTransformPoint(m_settings.ball.position).y > m_followBallHeight ? m_settings.ball.direction : m_settings.ball.position - transform.position;
        // The direction is flattened so the ball's height never tilts the destination. The agent
        // follows the ball's heading while the ball is over 2 units above it, and otherwise runs
        // straight at the ball.
        direction.y = 0;
        direction.Normalize();
        SetDestination(transform.position + direction);       

        // obviously this direction doesn't arrive in a second but should still do for some distances
        float distance = Vector3.Distance(transform.position, m_settings.ball.position);
        // A shot needs the ball within 1 unit and an expired cooldown; the next check also needs
        // the ball less than 1 unit above the agent.
        if (distance < m_shootDistance && m_delayBeforeAnotherShoot <= 0f)
        {
            if (transform.InverseTransformPoint(m_settings.ball.position).y < m_maxHeightShoot)
            {
                // Starts a one-second cooldown before this agent can shoot again.
                m_delayBeforeAnotherShoot = m_shootDistance;
                // Candidates are the other agents in front of this one; a forced target replaces
                // all of them.
                List<Vector3> targets = new List<Vector3>();

                // they can feel like gods, but some agents are selected to be shooted at
                if (!forcedTarget)
                {
                    for (int i = 0; i < others.Count; ++i)
                    {
                        if (IsInFrontOf(others[i].position))
                        {
                            targets.Add(others[i].position);
                        }
                    }
                }
                else
                {
                    if (IsInFrontOf(forcedTarget.position))
                    {
                        targets.Add(forcedTarget.position);
                    }
                }

                Vector3 shootDirection = Vector3.zero;
                float strength = 0f;
                
                // With no one in front, the agent makes a flat control touch toward the other
                // agents' average position, or toward the forced target. Its strength is
                // controlStrength times the touch count, e.g. 2, 4, 6 for consecutive touches with
                // the defaults. The shoot event is not raised, so no agent is sent to Waiting.
                if (targets.Count == 0)
                {
                    m_controls++;

                    Vector3 target = Vector3.zero;
                    if (!forcedTarget)
                    {
                        for (int i = 0; i < others.Count; ++i)
                        {
                            target += others[i].position;
                        }

                        target /= others.Count;
                    } else
                    {
                        target = forcedTarget.position;
                    }

                    shootDirection = target - transform.position;
                    shootDirection.y = 0f;

                    strength = m_settings.controlStrength * m_controls;
                }
                else
                {
                    m_controls = 0;
                    float maxDistStrength = 0f;

                    // The agent aims at the next path node only if that was chosen when the chase
                    // began and the node is in front; otherwise it picks a random teammate in
                    // front.
                    if (m_aimForTarget && target != null && IsInFrontOf(target.position))
                    {
                        shootDirection = target.position - m_settings.ball.position;
                        maxDistStrength = Vector3.Distance(target.position, m_settings.ball.position);
                    }
                    else
                    {
                        int id = UnityEngine.Random.Range(0, targets.Count);
                        shootDirection = targets[id] - m_settings.ball.position;
                        maxDistStrength = Vector3.Distance(targets[id], m_settings.ball.position);
                    }

                    // Strength grows with distance: e.g. with the defaults, a target 11 units away
                    // gives lerp(3, 40, 0.5) = 21.5, and 22 units or more gives 40.
                    strength = Mathf.Lerp(m_settings.minStrengthShoot, m_settings.maxStrengthShoot, maxDistStrength / m_settings.maxStrengthShootDistance);
                    // Loft comes from the strength ratio through the curve; with the linear
                    // default, 21.5 / 40 gives y ≈ 8.06. This is set before normalizing, so the
                    // same y lifts a short pass more steeply than a long one.
                    shootDirection.y = Mathf.Lerp(0f, m_settings.maxYDirShoot, m_settings.YDirFunctionStrength.Evaluate(strength / m_settings.maxStrengthShoot));

                    if (shoot != null)
                    {
                        shoot.Invoke();
                    }
                }

                shootDirection.Normalize();
                // Velocity is cleared first so the impulse alone sets the ball's new motion.
                m_settings.ball.ResetSpeed();
                m_settings.ball.Shoot(shootDirection, strength);

            }
        }
    }

    void Waiting()
    {
        // Counts down the reaction time set when Waiting began; at zero the agent goes back to
        // positioning.
        m_timer -= Time.deltaTime;
        if (m_timer <= 0f)
        {
            state = State.WaitingForBall;
        }
    }

    // DIRECTIONS

    Vector3 GetDestinationDirection()
    {
        // if the agents isn't close nor far from ball, it does not need to change direction
        float distance = Vector3.Distance(transform.position, m_settings.ball.position);
        // Inside the band minDistanceFromBall ± distanceFromBallRange (2 to 22 units with the
        // defaults), no correction is needed.
        if (distance >= m_settings.minDistanceFromBall - m_settings.distanceFromBallRange && distance <= m_settings.minDistanceFromBall + m_settings.distanceFromBallRange)
        {
            return Vector3.zero;
        }

        // computes the direction
        Vector3 ret = (m_settings.ball.position - transform.position).normalized;
        // if the agent is too close from the ball, it needs to take distance
        if (distance < m_settings.minDistanceFromBall)
        {
            // Too close, e.g. 1 unit with the defaults, reverses the direction so the agent backs
            // away.
            ret *= -1f;
        }

        return ret;
    }

    // some helpers

    bool IsInFrontOf(Vector3 position)
    {
        // Only flat directions are compared, so a target's height never affects the test.
        Vector3 lookAtLocal = position - transform.position;
        lookAtLocal.y = 0f;
        float angle = Vector3.Angle(transform.forward, lookAtLocal);
        return angle < m_frontOfAngle;
    }
}
