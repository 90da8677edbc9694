/*
 * Drives a character whose path comes from a NavMeshAgent and whose motion comes from the
 * Animator. Each frame, Update reads the state tag on animator layer 0 and the remaining path
 * distance, then chooses to stop, slow or move; that sets the Speed parameter and turns the
 * transform toward the agent's desired velocity. OnAnimatorMove then feeds the animator's
 * root-motion delta, plus any queued external force, back into the agent's velocity. Every
 * destination setter passes through InternalSetDestination, which stores the target and callback.
 * On arrival, Stopping aligns the rotation to a stored transform or matrix and then fires that
 * callback and clears it. Footsteps play when the Footsteps animator curve changes sign.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

[RequireComponent(typeof(NavMeshAgent))]
public class CharacterMotor : MonoBehaviour
{
    #region Public Fields  
    public Animator m_animator;

    [SerializeField]
    private NavMeshAgent m_agent;

    [Header("Footsteps")]
    public AudioSource footstepSource;
    #endregion

    #region Private Fields  
    /// <summary>
    /// Found in Start and unsubscribed in OnDestroy; it stays null when no EmotionCollection
    /// exists, and both calls are then skipped.
    /// </summary>
    private EmotionCollection m_emotionCollection;
    private Vector3 m_destinationPosition;
    /// <summary>
    /// When set, Stopping turns toward this transform's rotation before reporting arrival. The
    /// position-only SetDestination overloads clear it.
    /// </summary>
    private Transform m_destinationTransform;
    public UnityAction onDestinationSet;

    /// <summary>
    /// Runs once on arrival and is then set to null. InternalSetDestination always appends
    /// PlayStopEvent, so after any destination this is not null.
    /// </summary>
    private UnityAction m_onDestinationReach;

    /// <summary>
    /// Both flags are recomputed at the start of every Update from the current layer-0 state's tag.
    /// </summary>
    private bool m_inLocomotionState;
    private bool m_inPauseState;

    /// <summary>
    /// Kept so SetSpeedFactor can recompute the agent speed. It defaults to 0, the first entry of
    /// speedLevels.
    /// </summary>
    private int m_currentSpeedLevel;
    [HideInInspector] public bool m_isMoving;
    public bool needLocomotionTag = false;

    /// <summary>
    /// Stays null until SetFootstepsClips is called. Both footstep methods return early while it is
    /// null.
    /// </summary>
    private Footsteps.Area m_footsteps;
    /// <summary>
    /// Last sample of the Footsteps curve. A change of sign from this value counts as one step.
    /// </summary>
    private float m_previousFootstepValue;

    #endregion

    #region Public Variables
    [Header("Settings")]
    public bool useRootMotion = true;
    public float turnSpeedThreshold = 0.5f;
    public float speedDampTime = 0.1f;
    public float slowingDistance = 5.0f;
    public float turnSmoothing = 15.0f;
    public float speedFactor = 1.0f;
    /// <summary>
    /// SetSpeedLevel indexes this array. For example, level 1 with speedFactor 1 gives an agent
    /// speed of 5.
    /// </summary>
    public float[] speedLevels = { 2.0f, 5.0f };
    /// <summary>
    /// Matrix4x4.zero means there is no target rotation. A matrix built by SetTRS with unit scale
    /// has 1 in its bottom-right element, so it never equals zero.
    /// </summary>
    private Matrix4x4 m_destinationMatrix = Matrix4x4.zero;

    #endregion

    /// <summary>
    /// Added to the root-motion delta in OnAnimatorMove and reset there, so each force lasts for
    /// one root-motion frame.
    /// </summary>
    private Vector3 externalForce;
    public bool atDestination;

    private readonly int m_hashSpeedParameter = Animator.StringToHash("Speed");
    private readonly int m_hashFootstepsParameter = Animator.StringToHash("Footsteps");

    private readonly int m_hashJoyEmotion = Animator.StringToHash("Joy");
    private readonly int m_hashFearEmotion = Animator.StringToHash("Fear");
    private readonly int m_hashLocomotionTag = Animator.StringToHash("Locomotion");
    private readonly int m_hashPauseTag = Animator.StringToHash("Pause");

    /// <summary>
    /// Counted down by PlayerController.Update, which ignores pointer steering while the value is
    /// positive.
    /// </summary>
    [HideInInspector] public float positionOverridenTimer = 0f;
    private bool isPlayer;

    private readonly int m_StandUpHash = Animator.StringToHash("Stand up");
    /// <summary>
    /// A value of -1 means idle. From 1, LateUpdate counts up to 5 and then resets the Stand up
    /// trigger, so the trigger stays set for about five frames. Its starting value of 0 also counts
    /// up, so the trigger is reset once soon after the game starts.
    /// </summary>
    private int needTriggerReset;

    /// <summary>
    /// -1 means unset. When set, it replaces the agent's distance for a single Update and is then
    /// reset to -1.
    /// </summary>
    public float remainingDistanceCustom = -1;

    /// <summary>
    /// Path and corner buffers reused by FindPathTo to avoid an allocation on each call. The corner
    /// array starts with four slots.
    /// </summary>
    private NavMeshPath m_navPath;
    private Vector3[] m_navCorners;
    private void Reset()
    {
        m_animator = GetComponent<Animator>();
        m_agent = GetComponent<NavMeshAgent>();
    }

    private void Awake()
    {
        // Force user not use the NavMeshAgent to update movement.
        // Unity by default will use the NavMeshAgent to update both the rotation and position of the agent.  
        // Then, to synchronize the animation, the NavMeshAgent is taken over to the Animator component to update to the agent,
        // avoiding any cross-interference between the root motions.
        m_agent.updateRotation = false;
        // Applied once here, so the inspector speed is scaled by the starting speedFactor.
        m_agent.speed *= speedFactor;
        m_destinationPosition = transform.position;

        // Only the Player-tagged character gets the Stand up trigger when a new destination
        // arrives during a Pause state.
        isPlayer = tag == "Player";
        m_navPath = new NavMeshPath();
        m_navCorners = new Vector3[4];
    }

    private void Start()
    {
        // Find the EmotionCollection component in the scene, there should only be one of them in the scene.  
        m_emotionCollection = FindObjectOfType<EmotionCollection>();
        if (m_emotionCollection)
        {
            m_emotionCollection.AddListener(m_hashJoyEmotion, OnJoyChanged);
            m_emotionCollection.AddListener(m_hashFearEmotion, OnAfraidChanged);
        }

        // Seeded here so that the first comparison in Update does not register a step that never
        // happened.
        m_previousFootstepValue = m_animator.GetFloat(m_hashFootstepsParameter);
    }

    private void OnAnimatorMove()
    {
        if (m_inLocomotionState)
        {
            if (useRootMotion)
            {
                // A zero Time.deltaTime with a zero delta gives 0/0, which is NaN. Checking the x
                // component skips the velocity write on such frames.
                if (!float.IsNaN((m_animator.deltaPosition / Time.deltaTime).x))
                {
                    // Converts the per-frame displacement into a velocity. For example, 0.05 m
                    // plus no force over 0.02 s gives 2.5 m/s.
                    m_agent.velocity = (m_animator.deltaPosition + externalForce) / Time.deltaTime;
                }

                // Cleared even when the velocity write was skipped, so a force queued on a NaN
                // frame is dropped.
                externalForce = Vector3.zero;
            }
        }
        else
        {
            if (useRootMotion)
            {
                // Outside locomotion, the animation moves the transform directly and the agent
                // must not push it as well.
                m_animator.ApplyBuiltinRootMotion();

                // The root motion takes the agent velocity to zero. So, the move part of root motion is useless.
                m_agent.velocity = Vector3.zero;
            }
        }
    }

    private void Update()
    {
        var currentStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        m_inLocomotionState = (currentStateInfo.tagHash == m_hashLocomotionTag);
        m_inPauseState = (currentStateInfo.tagHash == m_hashPauseTag);
        // With needLocomotionTag off, every animator state counts as locomotion, so path following
        // never pauses.
        if (!needLocomotionTag) m_inLocomotionState = true;
        // Only Moving sets this back to true, so it reflects the current frame alone.
        m_isMoving = false;

        if (m_inLocomotionState && m_agent.enabled)
        {
            if (m_agent.pathPending)
            {
                // While a path is still being computed, this frame changes neither speed, rotation
                // nor footsteps.
                return;
            }

            float speed = useRootMotion ? m_agent.desiredVelocity.magnitude : m_agent.velocity.magnitude;
            float distance = m_agent.ExactRemainingDistance();
            if (remainingDistanceCustom != -1)
                distance = remainingDistanceCustom;
            remainingDistanceCustom = -1;

            // For example, with stoppingDistance 0.5 and slowingDistance 5: a distance of 0.3
            // stops, 3 slows, and 8 turns the body only when speed exceeds turnSpeedThreshold.
            // Below that threshold the speed is still written but the body does not turn.
            if (distance <= m_agent.stoppingDistance)
            {
                Stopping(out speed);
            }
            else if (distance <= slowingDistance)
            {
                Slowing(out speed, distance);
            }
            else if (speed > turnSpeedThreshold)
            {
                Moving();
            }

            // Set the parameter of the Animator component to playing the correct animation based on the speed of the agent.
            if (speed > 0)
            {
                m_animator.SetFloat(m_hashSpeedParameter, speed, speedDampTime, Time.deltaTime);
            }
            else
            {
                m_animator.SetFloat(m_hashSpeedParameter, speed);
            }

            if (footstepSource != null)
            {
                float newValue = m_animator.GetFloat(m_hashFootstepsParameter);

                // If the curve change sign, we made a footstep. 
                if (Mathf.Sign(m_previousFootstepValue) != Mathf.Sign(newValue))
                {
                    PlayFootstepEvent();
                }

                m_previousFootstepValue = newValue;
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after animation so that a trigger set this frame is read by the Animator before it
        // is reset.
        if (needTriggerReset >= 5)
        {
            m_animator.ResetTrigger(m_StandUpHash);
            needTriggerReset = -1;
        }
        else if (needTriggerReset < 5 && needTriggerReset > -1)
        {
            needTriggerReset++;
        }
    }

    private void Stopping(out float speed)
    {
        // Called every frame while within stopping distance, so the path is cleared again and
        // rotation keeps easing until alignment.
        m_agent.isStopped = true;
        m_agent.ResetPath();
        // The agent shouldn't continue to move or rotate once it has arrived at its desired position and rotation.

        speed = 0.0f;
        if (m_destinationTransform != null)
        {
            // The interpolation factor is turnSmoothing times deltaTime. For example, 15 × 0.02
            // closes 30% of the remaining angle each frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, m_destinationTransform.rotation, turnSmoothing * Time.deltaTime);

            const float threshold = 10f;
            // Within 10 degrees counts as aligned. Clearing the target below stops this branch
            // from firing the callback again.
            if (Quaternion.Angle(transform.rotation, m_destinationTransform.rotation) < threshold)
            {
                m_destinationTransform = null;
                atDestination = true;
                if (m_onDestinationReach != null)
                {
                    m_onDestinationReach();
                    m_onDestinationReach = null;
                }
            }
        }
        else if (m_destinationMatrix != Matrix4x4.zero)
        {
            // The same alignment as above, using the rotation stored in the matrix. The transform
            // target takes priority if both are set.
            transform.rotation = Quaternion.Lerp(transform.rotation, m_destinationMatrix.rotation, turnSmoothing * Time.deltaTime);
            const float threshold = 10f;
            if (Quaternion.Angle(transform.rotation, m_destinationMatrix.rotation) < threshold)
            {
                m_destinationMatrix = Matrix4x4.zero;
                atDestination = true;
                if (m_onDestinationReach != null)
                {
                    m_onDestinationReach();
                    m_onDestinationReach = null;
                }
            }
        }
        else if (m_onDestinationReach != null)
        {
            m_onDestinationReach();
            m_onDestinationReach = null;
            atDestination = true;
        }
        else { atDestination = true; }
    }

    private void Slowing(out float speed, float distanceToDestination)
    {
        // InverseLerp maps slowingDistance to 0 and stoppingDistance to 1. For example, with 5 and
        // 0.5, a distance of 2.75 gives 0.5, and with an agent speed of 5 the resulting speed is
        // Lerp(5, 0.1, 0.5) = 2.55.
        float proportionalDistance = Mathf.InverseLerp(slowingDistance, m_agent.stoppingDistance, distanceToDestination);
        speed = Mathf.Lerp(m_agent.speed, 0.1f, proportionalDistance);
        Moving();
    }

    private void Moving()
    {
        m_isMoving = true;
        // LookRotation needs a non-zero direction, so the body keeps its facing when the agent
        // wants no motion.
        if (m_agent.desiredVelocity != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(m_agent.desiredVelocity);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, turnSmoothing * Time.deltaTime);
        }

    }
    public void Stop()
    {
        // Retargets 2 m ahead so the character slows to a halt instead of freezing. This replaces
        // the current target and callback, and does nothing on a frame when the character is not
        // moving.
        if (m_isMoving) SetDestination(transform.position + transform.forward * 2.0f);
    }
    public void StopImmediately()
    {
        // Same as Stop but only 0.1 m ahead, so the stop-distance branch is reached almost at
        // once.
        if (m_isMoving) SetDestination(transform.position + transform.forward * 0.1f);
    }

    /// <summary>  
    /// Find a path to the specified position and assign out to closest point on said path.  
    /// </summary>
    public bool FindPathTo(Vector3 position, out Vector3 closest)
    {
        // The current position is returned as closest when no path is found.
        closest = transform.position;
        NavMeshHit hit;
        // Snaps the request onto the NavMesh within slowingDistance. If that fails, the raw point
        // is used.
        if (NavMesh.SamplePosition(position, out hit, slowingDistance, NavMesh.AllAreas))
        {
            position = hit.position;
        }

        m_agent.CalculatePath(position, m_navPath);

        switch (m_navPath.status)
        {
            case NavMeshPathStatus.PathComplete:
                closest = position;
                return true;
            case NavMeshPathStatus.PathPartial:
                // When the four-slot buffer fills, the full corners array is fetched and kept as
                // the new, larger buffer. The last corner is the end of the reachable part of the
                // path.
                int cornersCount = m_navPath.GetCornersNonAlloc(m_navCorners);
                if (cornersCount == m_navCorners.Length)
                {
                    m_navCorners = m_navPath.corners;
                    cornersCount = m_navCorners.Length;
                }
                closest = m_navCorners[cornersCount - 1];
                return true;
            case NavMeshPathStatus.PathInvalid:
                return false;
        }
        return false;
    }

    public void SetDestination(Transform destinationTransform)
    {
        SetDestination(destinationTransform, null);
    }

    public void SetDestination(Vector3 destinationPosition)
    {
        SetDestination(destinationPosition, null);
    }

    public void SetDestination(Transform destinationTransform, UnityAction onDestinationReach)
    {
        // A plain destination clears both rotation targets, so arrival reports once the position
        // is reached.
        m_destinationTransform = null;
        m_destinationMatrix = Matrix4x4.zero;
        InternalSetDestination(destinationTransform.position, onDestinationReach);
    }

    public void SetDestination(Vector3 destinationPosition, UnityAction onDestinationReach)
    {
        m_destinationTransform = null;
        m_destinationMatrix = Matrix4x4.zero;
        InternalSetDestination(destinationPosition, onDestinationReach);
    }

    public void SetPositionAndRotationDestination(Transform destination)
    {
        SetPositionAndRotationDestination(destination, null);
    }

    public void SetPositionAndRotationDestination(Matrix4x4 destination, UnityAction onDestinationReach)
    {
        m_destinationMatrix = destination;
        // Column 3 of a TRS matrix holds its translation.
        InternalSetDestination(destination.GetColumn(3), onDestinationReach);
    }

    public void SetPositionAndRotationDestination(Matrix4x4 destination)
    {
        m_destinationMatrix = destination;
        InternalSetDestination(destination.GetColumn(3), null);
    }


    public void SetPositionAndRotationDestination(Vector3 destinationPosition, Vector3 destinationRotation)
    {
        // Unit scale keeps the matrix's rotation equal to the Euler rotation given.
        Matrix4x4 matrix = new Matrix4x4();
        matrix.SetTRS(destinationPosition, Quaternion.Euler(destinationRotation), Vector3.one);
        SetPositionAndRotationDestination(matrix);
    }

    public void SetPositionAndRotationDestination(Transform destination, UnityAction onDestinationReach)
    {
        m_destinationTransform = destination;
        InternalSetDestination(destination.position, onDestinationReach);
    }

    public void SetPositionAndLookAt(Vector3 destination, Vector3 target)
    {
        // Briefly moves and turns the transform to let LookAt compute the rotation, then restores
        // both values. Only the position and rotation targets change.
        Quaternion currentRotation = transform.rotation;
        Vector3 currentPosition = transform.position;
        transform.position = destination;
        transform.LookAt(target);
        Quaternion rotation = transform.rotation;
        transform.rotation = currentRotation;
        transform.position = currentPosition;
        SetPositionAndRotationDestination(destination, rotation.eulerAngles);
    }

    public void SetLookAt(Transform target)
    {
        SetLookAt(target.position);
    }

    public void SetLookAt(Vector3 target)
    {
        // Like SetPositionAndLookAt, but the character stays in place and only turns toward the
        // target.
        Quaternion currentRotation = transform.rotation;
        transform.LookAt(target);
        Quaternion rotation = transform.rotation;
        transform.rotation = currentRotation;
        SetPositionAndRotationDestination(transform.position, rotation.eulerAngles);
    }
    private void InternalSetDestination(Vector3 destinationPosition, UnityAction onDestinationReach)
    {
        m_destinationPosition = destinationPosition;
        m_onDestinationReach = onDestinationReach;
        // Using += on a null delegate yields PlayStopEvent alone, so every arrival runs it after
        // the caller's callback.
        m_onDestinationReach += PlayStopEvent;
        // With the agent disabled, the target and callback are stored but no path is requested.
        if (m_agent.enabled)
        {
            m_agent.isStopped = false;
            m_agent.SetDestination(m_destinationPosition);
        }
        atDestination = false;

        if (onDestinationSet != null)
            onDestinationSet();

        // A player resting in a Pause-tagged state gets the Stand up trigger. Setting the counter
        // to 1 makes LateUpdate clear the trigger a few frames later.
        if (isPlayer && m_inPauseState)
        {
            needTriggerReset = 1;
            m_animator.SetTrigger(m_StandUpHash);
        }
    }

    /// <summary>
    /// Sets no path. The rotation is applied only when Update reaches Stopping, and this callback
    /// replaces the pending one without PlayStopEvent.
    /// </summary>
    public void SetRotationTransform(Transform rotationTransform, UnityAction onRotationSet)
    {
        m_onDestinationReach = onRotationSet;
        m_destinationTransform = rotationTransform;
    }

    public void SetSpeedLevel(int level)
    {
        // Out-of-range levels are ignored, leaving the current speed and level unchanged.
        if (level < 0 || level >= speedLevels.Length)
        {
            return;
        }

        m_agent.speed = speedLevels[level] * speedFactor;
        m_currentSpeedLevel = level;
    }

    public void SetSpeedFactor(float factor)
    {
        speedFactor = factor;
        // Recomputes from the stored level, so the factor does not compound the way it does in
        // Awake.
        m_agent.speed = speedLevels[m_currentSpeedLevel] * speedFactor;
    }

    public void SetFootstepsClips(Footsteps.Area area)
    {
        m_footsteps = area;
    }

    /// <summary>
    /// Called by the animator.
    /// </summary>
    public void PlayFootstepEvent()
    {
        if (m_footsteps == null)
        {
            return;
        }

        // Random.Range with int arguments excludes the maximum, so the index stays within clips.
        int randomIndex = Random.Range(0, m_footsteps.clips.Length);
        footstepSource.PlayOneShot(m_footsteps.clips[randomIndex]);
        m_footsteps.OnFootstep.Invoke();
    }

    /// <summary>
    /// Called by the animator.
    /// </summary>
    public void PlayStopEvent()
    {
        if (m_footsteps == null)
        {
            return;
        }
        int randomIndex = Random.Range(0, m_footsteps.clips.Length);
    }

    public void SetExternalForce(Vector3 force)
    {
        // Replaces any queued force. AddExternalForce sums forces within the same frame.
        externalForce = force;
    }

    public void AddExternalForce(Vector3 force)
    {
        externalForce += force;
    }

    public void SetRemainingDistance(Vector3 destination)
    {
        // Consumed by the next Update that reaches the distance check.
        remainingDistanceCustom = m_agent.ExactRemainingDistance(destination);
    }
    private void OnDestroy()
    {
        if (m_emotionCollection)
        {
            m_emotionCollection.RemoveListener(m_hashJoyEmotion, OnJoyChanged);
            m_emotionCollection.RemoveListener(m_hashFearEmotion, OnAfraidChanged);
        }
    }

    private void OnJoyChanged(float value)
    {
        // Emotion values are divided by 100, so 50 becomes 0.5 in the animator.
        m_animator.SetFloat(m_hashJoyEmotion, value / 100.0f);
    }

    private void OnAfraidChanged(float value)
    {
        m_animator.SetFloat(m_hashFearEmotion, value / 100.0f);
    }

    private void OnDrawGizmos()
    {
        Color color = Color.green;
        color.a = 0.5f;
        Gizmos.color = color;
        // Draws the last requested destination in the editor as a half-transparent green sphere.
        Gizmos.DrawSphere(m_destinationPosition, 0.2f);
    }

}
