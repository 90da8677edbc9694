/*
 * Moves a camera rig toward a hidden target transform and eases the child camera's orthographic
 * size. SetMode picks how the target is driven: the player, a fixed spot, a given point, midway
 * between two transforms, or left in place. SetSizeMode picks a manual size or one that keeps
 * given transforms in view. Parameters for both are untyped object arrays cast per mode. Each
 * LateUpdate moves the target, then the rig, then the size, and finally rebuilds the ground
 * rectangle that SeePoint and SeeRect test against.
 */
using Sebastian.Geometry;
using UnityEngine;

public class GameCamera : MonoBehaviour 
{
    #region Enum

    public enum Mode
    {
        FollowPlayer,
        Fix,
        FollowPoint,
        Middle,
        Immobile
    }

    public enum SizeMode
    {
        Manual,
        KeepObjectsVisible
    }


    #endregion

    #region Fields

    /// <summary>
    /// Scales the MoveTowards step in SmoothGoToTarget; it ramps up and down there at
    /// moveTowardAcceleration per second and never goes below 0.
    /// </summary>
    public float moveTowardMultiplier;
    const float moveTowardAcceleration = 100;

    // PLAYER
    private Transform player = null;
    /// <summary>
    /// Looked up by the "Player" tag on each access until found. While it is null, MovementUpdate
    /// returns before moving anything.
    /// </summary>
    private Transform m_player
    {
        get
        {
            if(player == null)
            {
                GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
                if(playerObject != null)
                    player = playerObject.transform;
            }
            return player;
        }
    }

    // TARGET
    private Transform m_target;
    /// <summary>
    /// Ground-plane rectangle in (x, z) around the target, rebuilt each LateUpdate.
    /// </summary>
    private Rect m_targetRect;
    public bool reachTargetOnStart;

    // CAMERA
    private Camera m_camera;
    private Mode m_mode;
    private SizeMode m_sizeMode;
    private float m_targetOrthographicSize;
    public Mode mode { get { return m_mode; }}
    public SizeMode sizeMode { get { return m_sizeMode; } }
    public float targetOrthographicSize { get { return m_targetOrthographicSize; } }
    public float orthographicSize { get { return m_camera.orthographicSize; } }

    // PARAMETERS
    public Vector3 deltaMovement{ get { return m_deltaMovement; } }
    private Vector3 m_deltaMovement;
    /// <summary>
    /// Layouts read by MovementUpdate: FollowPoint expects [Transform]; Middle expects [Transform,
    /// Transform].
    /// </summary>
    private object[] m_parameters;
    /// <summary>
    /// Manual expects [float]. KeepObjectsVisible expects [Transform[], float offset, float min,
    /// float max]. Each float must be boxed as a float, since unboxing an int as float throws.
    /// </summary>
    private object[] m_sizeParameters;

    // MOVEMENT
    [Header("Movement Settings")]
    public float attenuation = 2.0f;
    public float distanceFromPlayer = 200.0f;
    /// <summary>
    /// One-shot snap request, consumed by the next MovementUpdate.
    /// </summary>
    private bool m_reachTarget;
    /// <summary>
    /// Once the target is closer than this to what it follows, it snaps instead of lerping.
    /// </summary>
    private const float m_lerpingDistance = 0.01f;
    private const float m_targetAttenuation = 2.0f;

    [Header("Size Settings")]
    public bool enableSizeLerping = true;
    public float sizeAttunation = 2.0f;
    public bool useOldCameraSmoothing = true;
    

    #endregion

    #region Methods
    void Awake()
    {
        m_target = new GameObject("GameCameraTarget").transform;
        m_mode = Mode.FollowPlayer;

        m_camera = GetComponentInChildren<Camera>();
        m_targetOrthographicSize = m_camera.orthographicSize;
        // Defaults to the starting size so GetCurrentSizeParameters has a value before any
        // SetSizeMode call.
        m_sizeParameters = new object[] { m_targetOrthographicSize };
    }

    void Start()
    {
        // Detached so the rig moves in world space regardless of its original parent.
        transform.SetParent(null);

        if(reachTargetOnStart)
        {
            ReachTarget();
        }
    }

    /// <summary>
    /// Entering a camera mode
    /// </summary>
    /// <param name="mode">camera mode</param>
    /// <param name="parameters">need of Transform (except for mode Fixe)</param>
    /// <returns></returns>
    public void SetMode(Mode mode, params object[] parameters)
    {
        m_mode = mode;
        m_parameters = parameters;

        switch(m_mode)
        {
            // Fix places the target on the player once. MovementUpdate has no Fix case, so the
            // target then stays put. With no player found, this throws.
            case Mode.Fix:
                m_target.position = m_player.position;
                break;

            case Mode.FollowPoint:
                // The target starts where the camera currently looks, so the lerp toward the point
                // begins from the current view.
                m_target.position = GetRawTargetPosition();
                break;
        }

        UIDebug.WriteLine("Set camera mode to " + mode + "  (" + m_target.name + ")", true);
    }

    public object[] GetCurrentParameters()
    {
        return m_parameters;
    }

    public void SetSizeMode(SizeMode mode, params object[] parameters)
    {
        m_sizeMode = mode;
        m_sizeParameters = parameters;

        switch(mode)
        {
            case SizeMode.Manual:
                // Only Manual sets the size here; KeepObjectsVisible recomputes it every frame in
                // SizeUpdate.
                m_targetOrthographicSize = (float)parameters[0];
                break;
        }
    }

    public object[] GetCurrentSizeParameters()
    {
        return m_sizeParameters;
    }

    public void ReachTarget()
    {
        m_reachTarget = true;
    }

    void LateUpdate()
    {
        MovementUpdate();
        SizeUpdate();

        Vector2 mainGameViewSize = Helper.UI.ClickableText.GetMainGameViewSize();
        // Height is twice the visible height (size × 4); width is the visible width from the
        // aspect ratio. With size 5 and a 16:9 view, height is 20 and width about 17.8.
        m_targetRect.height = m_camera.orthographicSize * 2.0f * 2.0f;
        m_targetRect.width = (m_camera.orthographicSize * 2.0f) * (mainGameViewSize.x / mainGameViewSize.y);
        m_targetRect.center = new Vector2(m_target.position.x, m_target.position.z);
    }

    private void MovementUpdate()
    {
        // Captured before the early return; when no player exists, m_deltaMovement keeps its
        // previous value.
        Vector3 oldPosition = transform.position;

        if (!m_player)
            return;

        switch (m_mode)
        {
            case Mode.Immobile:
                // keep the target in the state it was
                break;

            case Mode.FollowPlayer:              
                // smooth transition vs instant transition
                if (Vector3.Distance(m_target.position, m_player.position) >= m_lerpingDistance && !m_reachTarget)
                {
                    m_target.position = Vector3.Lerp(m_target.position, m_player.position, m_targetAttenuation * Time.deltaTime);
                }
                else
                    m_target.position = m_player.position;

                break;
            
            case Mode.FollowPoint:
                // Throws if the first parameter is missing or not a Transform.
                Transform point = (Transform)m_parameters[0];

                if (Vector3.Distance(m_target.position, point.position) >= m_lerpingDistance && !m_reachTarget)
                {
                    m_target.position = Vector3.Lerp(m_target.position, point.position, m_targetAttenuation * Time.deltaTime);
                }
                else
                    m_target.position = point.position;
                break;
            
            case Mode.Middle:
                // Places the target exactly midway with no smoothing, e.g. A (0,0,0) and B (4,0,0)
                // give (2,0,0). Wrong types make these null and the next line throws.
                Transform A = m_parameters[0] as Transform;
                Transform B = m_parameters[1] as Transform;

                Vector3 AB = B.position - A.position;
                AB.Normalize();

                float distanceBetween = Vector3.Distance(A.position, B.position) * 0.5f;

                m_target.position = A.position + AB * distanceBetween;
                break;
        }

        if (m_reachTarget)
        {
            // Snap: the rig sits distanceFromPlayer behind the target along its forward axis, so
            // it looks straight at the target.
            transform.position = m_target.position - transform.forward * distanceFromPlayer;
            m_reachTarget = false;
        }
        else
            transform.position = SmoothGoToTarget();

        // Old minus new, so it points opposite to the rig's movement.
        m_deltaMovement = oldPosition - transform.position;
    }

    void SizeUpdate()
    {
        if (!enableSizeLerping)
            return;

        switch (m_sizeMode)
        {
            case SizeMode.KeepObjectsVisible:
                // Fits the size so every listed transform stays within range of the view centre.
                Transform[] keepsVisible = m_sizeParameters[0] as Transform[];

                // Compute the projection
                Ray ray0 = m_camera.ViewportPointToRay(new Vector2(0.5f, 0.5f));

                Vector3 viewposcenter = new Vector3();
                // Intersects the view-centre ray with the y = 0 ground, e.g. origin y 10 and
                // direction y -0.5 give distance 20.
                float distance = -ray0.origin.y / ray0.direction.y;
                viewposcenter.x = ray0.origin.x + distance * ray0.direction.x;
                viewposcenter.z = ray0.origin.z + distance * ray0.direction.z;
                viewposcenter = m_camera.worldToCameraMatrix * viewposcenter;

                // Plane through the origin, forward and right, i.e. the ground at y = 0.
                Plane groundPlane = new Plane(Vector3.zero, Vector3.forward, Vector3.right);

                // standard:
                float maxSize = 0;
                for (int i = 0; i < keepsVisible.Length; ++i)
                {
                    Vector3 viewpos = keepsVisible[i].position;

                    // HELPER
                    // The helper suppose that all thing move on a plane (0, 1, 0)
                    // So I need to find a way to rayCast from my object to the plane.
                    if (viewpos.y != 0) // 0 is the height of the plane we test
                    {
                        Ray ray = new Ray(viewpos, m_camera.transform.forward);
                        float rayDistance = 0f;
                        groundPlane.Raycast(ray, out rayDistance);
                        viewpos = ray.GetPoint(rayDistance);
                    }
                    // END HELPER

                    viewpos = m_camera.worldToCameraMatrix * viewpos;

                    float size = Vector3.Distance(viewpos, viewposcenter);

                    if (size > maxSize)
                    {
                        maxSize = size;
                    }
                }

                // this option keep all the object visible on the camera. You could prefer a clamp between small and large value..

                m_targetOrthographicSize = maxSize * 0.5f;

                // e.g. the farthest distance of 12 halves to 6, plus an offset of 1 gives 7, then
                // it is clamped to [min, max].
                m_targetOrthographicSize = Mathf.Clamp(m_targetOrthographicSize + (float)m_sizeParameters[1], (float)m_sizeParameters[2], (float)m_sizeParameters[3]);
                break;
                
        }

        // Eases toward the target size in every size mode. Disabling lerping freezes the size and
        // skips the fit calculation.
        m_camera.orthographicSize = Mathf.Lerp(m_camera.orthographicSize, m_targetOrthographicSize, sizeAttunation * Time.deltaTime);
    }

    public Vector3 GetTargetPosition()
    {
        return m_target.position;
    }

    /// <summary>
    /// The point distanceFromPlayer ahead along the rig's forward axis, i.e. where the camera
    /// currently looks at target depth.
    /// </summary>
    public Vector3 GetRawTargetPosition()
    {
        return transform.position + transform.forward * distanceFromPlayer;
    }

    /// <summary>
    /// With the old smoothing this is a plain lerp. Otherwise, the MoveTowards step is used only
    /// when it moves less than the lerp would. Its multiplier grows while the look point is more
    /// than about 0.32 (squared distance 0.1) from the target, and shrinks to 0 otherwise. The
    /// result caps speed while the multiplier builds, e.g. attenuation 2, deltaTime 0.016 and
    /// multiplier 10 allow at most 0.32 units per frame.
    /// </summary>
    private Vector3 SmoothGoToTarget()
    {
        Vector3 simpleLerp = Vector3.Lerp(transform.position, m_target.position - transform.forward * distanceFromPlayer, attenuation * Time.deltaTime);
        if (useOldCameraSmoothing)
            return simpleLerp;

        Vector3 l_Position = transform.position;
        Vector3 targetPosition = m_target.position - transform.forward * distanceFromPlayer;
        float maxDistanceDelta = attenuation * Time.deltaTime * moveTowardMultiplier;

        Vector3 newPosition = Vector3.MoveTowards(l_Position, targetPosition, maxDistanceDelta);
        float simpleLerpDistance = (l_Position - simpleLerp).sqrMagnitude;
        float newPositionDistance = (l_Position - newPosition).sqrMagnitude;
        float switchDistance = (GetTargetPosition() - GetRawTargetPosition()).sqrMagnitude;
        if (newPositionDistance < simpleLerpDistance)
        {
            if (switchDistance > 0.1f)
            {
                moveTowardMultiplier += Time.deltaTime * moveTowardAcceleration;
            }
            else
            {
                moveTowardMultiplier -= Time.deltaTime * moveTowardAcceleration;
                if (moveTowardMultiplier < 0)
                    moveTowardMultiplier = 0;
            }

            return newPosition;

        }
        else
        {
            moveTowardMultiplier -= Time.deltaTime * moveTowardAcceleration;
            if (moveTowardMultiplier < 0)
                moveTowardMultiplier = 0;
        }
        return simpleLerp;
    }

    /// <summary>
    /// Moves the point toward the rectangle centre by tolerance before testing. A positive
    /// tolerance accepts points up to that far outside; y is ignored.
    /// </summary>
    public bool SeePoint(Vector3 point, float tolerance = 0.0f)
    {
        Vector2 dotpoint = new Vector2(point.x, point.z);
        dotpoint += (m_targetRect.center - dotpoint).normalized * tolerance;
        return m_targetRect.Contains(dotpoint, true);
    }

    public bool SeeRect(Rect other)
    {
        return m_targetRect.Overlaps(other, true);
    }

    /// <summary>
    /// Builds this rectangle's corners as left-up, right-up, right-down, left-down and passes them
    /// with the four given points.
    /// </summary>
    public bool SeeRect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        Vector2 r1_left_up = m_targetRect.center + new Vector2(-m_targetRect.width / 2, m_targetRect.height / 2);
        Vector2 r1_right_up = m_targetRect.center + new Vector2(m_targetRect.width / 2, m_targetRect.height / 2);
        Vector2 r1_right_down = m_targetRect.center + new Vector2(m_targetRect.width / 2, -m_targetRect.height / 2);
        Vector2 r1_left_down = m_targetRect.center + new Vector2(-m_targetRect.width / 2, -m_targetRect.height / 2);

        return Maths2D.RectanglesIntersects(r1_left_up, r1_right_up, r1_right_down, r1_left_down, a, b, c, d);
    }

    #endregion

    public void Translate(Vector3 offset)
    {
        // Only horizontal movement is applied. Moving rig and target together keeps their offset,
        // so smoothing sees no new gap to close.
        offset.y = 0;
        transform.position += offset;
        m_target.position += offset;
    }

    void OnDrawGizmosSelected()
    {
        if(!Application.isPlaying)
            return;

        // Draws the ground rectangle at y = 0 and a red sphere at the current look point.
        Vector3 p1 = new Vector3(m_targetRect.xMin, 0, m_targetRect.yMin);
        Vector3 p2 = new Vector3(m_targetRect.xMax, 0, m_targetRect.yMin);
        Vector3 p3 = new Vector3(m_targetRect.xMin, 0, m_targetRect.yMax);
        Vector3 p4 = new Vector3(m_targetRect.xMax, 0, m_targetRect.yMax);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p4);
        Gizmos.DrawLine(p4, p3);
        Gizmos.DrawLine(p3, p1);

        Vector3 targetPosition = transform.position + transform.forward * distanceFromPlayer;

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(targetPosition, 0.2f);
    }
}
