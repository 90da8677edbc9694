/*
 * Keeps a flock of spawned prefabs milling inside a circle or a rectangle on the x/z plane and
 * pushes a player Rigidbody away from its center. Start sizes the crowd from area and density and
 * places members at random. Each Update refreshes cached center and corner values and skips all
 * further work while the area is off camera. Otherwise it pushes the player and moves every member
 * by bounds, spacing, player avoidance and random drift. Member positions live in crowdPositions,
 * so Translate and SetPosition shift those too, then snap the object's height to the NavMesh.
 */
using System.Linq;
using UnityEngine;
using Sebastian.Geometry;
public class SimpleCrowd : MonoBehaviour
{
    //one gameobject wich represent a shape to build a crowd. Here, it's a sphere. The radius can change.
    //you can add as many crowdMember as you want. It will regulate themselves to stay inside the sphere
    //all the crowd member are on the same y position, even the player. Just translate the entire gameObject to move at the y position you want
    public enum CrowdShape { Sphere, Rectangle };

    #region Player Repeling Options
    [Header("Player Repeling Options")]
    public float repelPower;
    [ConditionalHide("repelPower", hideInInspector = true)]
    private const float powerMultiplier = 1000f;
    [ConditionalHide("repelPower", hideInInspector = true)]
    public float repelRadius = 3f;
    [ConditionalHide("repelPower", hideInInspector = true)]
    public AnimationCurve repelPowerProgression = AnimationCurve.Linear(0, 0, 1, 1);
    #endregion

    #region Crowd Options
    [Header("Crowd Options")]
    public GameObject[] crowdPrefabs;
    public CrowdShape crowdShape = CrowdShape.Sphere;
    [EnumConditionalHide("crowdShape", "Sphere")]
    public float crowdRadius = 3f;
    [EnumConditionalHide("crowdShape", "Rectangle")]
    public Vector2 crowdSize = Vector2.one;
    public float density = 1f;
    #endregion

    #region Crowd Behaviour
    [Header("Crowd Behaviour")]
    public float distBetweenMembers = 1f;
    public float distBetweenPlayer = 2f;
    public float crowdPlayerAvoidancePower = 2f;
    public float randomMove = 0.5f;
    public float randomChanceTurn = 0.001f;
    #endregion

    #region Others
    [Header("Others")]
    public Rigidbody player;
    public GameCamera gameCamera;
    #endregion

    #region Private Fields
    /// <summary>
    /// crowd, crowdPositions and crowdScalesX are parallel arrays indexed by member; positions hold
    /// world x/z, and y is taken from the object each frame.
    /// </summary>
    private GameObject[] crowd;
    private Vector2[] crowdPositions;
    private float[] crowdScalesX;

    /// <summary>
    /// Shared scale written to any member that turns; it starts from the first member's scale.
    /// </summary>
    Vector3 tempScale;
    float sqrRadius;
    float yPos;
    float sqrDist;

    Vector2 crowdMemberPos;
    Vector2 otherCrowdMemberPos;
    Vector2 selfPosition;
    Vector2 playerPos;
    Vector2 forward;
    Vector2 right;
    Vector2 topLeft;
    Vector2 topRight;
    Vector2 bottomRight;
    Vector2 bottomLeft;
    Vector2 ecart;

    bool playerNear;
    #endregion

    #region Debug Only
    [Header("Debug Only")]
    public int NumberOfPeoples = 20;
    #endregion

    #region Gizmos
    [Header("Gizmos")]
    public Color borderColor = Color.red;
    public bool AdjustToNavmeshHeight = true;
    public float adjustOffset = 1;
    float adjustDist = 1;
    Vector3[] randomPosGizmo;
    #endregion

    #region Inspector Updates
    void OnValidate()
    {
        InspectorUpdate();
    }

    void OnEnable()
    {
        if (!Application.isPlaying)
            InspectorUpdate();
    }

    /// <summary>
    /// Editor-side refresh: fills in missing player and camera references and regenerates preview
    /// positions for the current count.
    /// </summary>
    void InspectorUpdate()
    {
        if (player == null)
            player = FindObjectOfType<PlayerController>().GetComponent<Rigidbody>();

        if (gameCamera == null)
            gameCamera = FindObjectOfType<GameCamera>();

        GetNumberOfPeoples();
        randomPosGizmo = new Vector3[NumberOfPeoples];
        for (int i = 0; i < NumberOfPeoples; i++)
        {
            randomPosGizmo[i] = GetRandomStartingPosition();
        }
    }
    #endregion

    #region Start / Update
    void Start()
    {

        gameCamera = FindObjectOfType<GameCamera>();

        GetNumberOfPeoples();
        // The count comes from area and density, overwriting any value set in the inspector.
        crowd = new GameObject[NumberOfPeoples];
        crowdPositions = new Vector2[NumberOfPeoples];
        crowdScalesX = new float[NumberOfPeoples];

        for (int i = 0; i < NumberOfPeoples; i++)
        {
            int rand = Random.Range(0, crowdPrefabs.Length);
            crowd[i] = Instantiate(crowdPrefabs[rand]);
            crowd[i].transform.SetParent(transform);
            // Random offset around the object. crowdSize acts as a half-extent, so a rectangle
            // member starts within ±crowdSize of the center along right and forward.
            crowd[i].transform.position = GetRandomStartingPosition() + transform.position;
            crowdPositions[i] = new Vector2(crowd[i].transform.position.x, crowd[i].transform.position.z);
            crowdScalesX[i] = crowd[i].transform.localScale.x;
        }

        // Guards against the empty crowd that a small area or density produces.
        if (crowd.Length > 0)
            tempScale = crowd[0].transform.localScale;
    }

    void GetNumberOfPeoples()
    {
        float surface = 0f;

        switch (crowdShape)
        {
            case CrowdShape.Sphere:
                surface = Mathf.PI * crowdRadius * crowdRadius;
                break;
            case CrowdShape.Rectangle:
                surface = crowdSize.x * crowdSize.y;
                break;
        }
        // Area times density over 10, truncated: radius 3 and density 1 give π·9 ≈ 28.3, so 2
        // members, and a 4 by 5 rectangle with density 2 gives 4.
        NumberOfPeoples = (int)((surface * density) / 10f);
    }

    Vector3 GetRandomStartingPosition()
    {
        Vector3 result = Vector3.zero;
        switch (crowdShape)
        {
            case CrowdShape.Sphere:
                // A random flat direction scaled by a uniform fraction of the radius, so points
                // bunch toward the center.
                result = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized * (Random.Range(0f, 1f) * crowdRadius);
                break;
            case CrowdShape.Rectangle:
                Vector2 h = new Vector2(transform.forward.x, transform.forward.z);
                Vector2 w = new Vector2(transform.right.x, transform.right.z);
                Vector2 v = w * crowdSize.x * Random.Range(-1f, 1f) + h * crowdSize.y * Random.Range(-1f, 1f);
                result = new Vector3(v.x, 0, v.y);
                break;
        }
        return result;
    }

    void Update()
    {
        // Refreshed before the camera test because the rectangle test uses the corners computed
        // here.
        UpdateVariables();

        if (!IsInCameraFrustrum())
            return;

        RepelPlayer();
        ManageCrowd();
    }
    #endregion

    #region Update Functions
    void UpdateVariables()
    {
        sqrRadius = crowdRadius * crowdRadius;
        yPos = transform.position.y;
        selfPosition = new Vector2(transform.position.x, transform.position.z);
        playerPos = new Vector2(player.transform.position.x, player.transform.position.z);

        forward = new Vector2(transform.forward.x, transform.forward.z);
        right = new Vector2(transform.right.x, transform.right.z);

        // Corners are center ± right·crowdSize.x ± forward·crowdSize.y, matching the half-extent
        // layout used at spawn.
        topLeft = selfPosition - right * crowdSize.x + forward * crowdSize.y;
        topRight = selfPosition + right * crowdSize.x + forward * crowdSize.y;
        bottomRight = selfPosition + right * crowdSize.x - forward * crowdSize.y;
        bottomLeft = selfPosition - right * crowdSize.x - forward * crowdSize.y;
    }

    /// <summary>
    /// Circle areas use a view test with a 10% radius margin; rectangles test their four rotated
    /// corners.
    /// </summary>
    bool IsInCameraFrustrum()
    {
        //is outside of camera frustum
        if (crowdShape == CrowdShape.Sphere && !gameCamera.SeePoint(transform.position, crowdRadius * 1.1f))
            return false;
        else if (crowdShape == CrowdShape.Rectangle)
        {
            Rect rect = new Rect();
            rect.size = crowdSize * 1.1f;
            rect.center = new Vector2(transform.position.x, transform.position.z);
            if (!gameCamera.SeeRect(topLeft, topRight, bottomRight, bottomLeft))
                return false;
        }
        return true;
    }

    void RepelPlayer()
    {
        Vector3 playerToCrowd = player.transform.position - transform.position;
        var dist = playerToCrowd.magnitude;
        // Cached for ManageCrowd and computed before the radius early return, so it is set on
        // every visible frame.
        playerNear = IsPlayerNear(dist);

        //player is outside of repel area
        if (dist > repelRadius)
            return;

        // 1 with the player at the center and 0 at repelRadius; for example, radius 3 and distance
        // 1.5 give 0.5 before the curve.
        float coef = Mathf.InverseLerp(repelRadius, 0, dist);
        // Points from the center to the player, so the push is outward; it is scaled by 1000,
        // repelPower, the curve and frame time.
        Vector3 w = playerToCrowd.normalized * powerMultiplier * repelPower * repelPowerProgression.Evaluate(coef) * Time.deltaTime;
        player.AddForce(w, ForceMode.Acceleration);
    }

    void ManageCrowd()
    {
        // Squared thresholds avoid square roots in the per-member loops.
        float sqrDistBetweenMembers = distBetweenMembers * distBetweenMembers;
        float sqrDistBetweenPlayer = distBetweenPlayer * distBetweenPlayer;
        for (int i = 0; i < crowd.Length; i++)
        {
            crowdMemberPos = crowdPositions[i];
            Vector2 v = Vector2.zero;
            switch (crowdShape)
            {
                case CrowdShape.Sphere:
                    // Outside the circle, the member is pulled back toward the center at unit
                    // speed.
                    if ((selfPosition - crowdMemberPos).sqrMagnitude > sqrRadius)
                        v += (selfPosition - crowdMemberPos).normalized;
                    break;
                case CrowdShape.Rectangle:
                    // Each axis checks one pair of opposite edges with Maths2D.IsLeft and adds at
                    // most one unit step along right or forward.
                    if (Maths2D.IsLeft(bottomLeft, topLeft, crowdMemberPos) > 0)
                        v += right;
                    else if (Maths2D.IsLeft(topRight, bottomRight, crowdMemberPos) > 0)
                        v += -right;

                    if (Maths2D.IsLeft(topLeft, topRight, crowdMemberPos) > 0)
                        v += -forward;
                    else if (Maths2D.IsLeft(bottomRight, bottomLeft, crowdMemberPos) > 0)
                        v += forward;
                    break;
            }

            Vector2 u = Vector2.zero;
            // Only later members are compared, so in a close pair only the lower-index member is
            // pushed away from the other.
            for (int j = i + 1; j < crowd.Length; j++)
            {
                otherCrowdMemberPos = crowdPositions[j];
                ecart = crowdMemberPos - otherCrowdMemberPos;
                sqrDist = ecart.sqrMagnitude;
                if (sqrDist > sqrDistBetweenMembers)
                    continue;
                u += ecart.normalized;
            }
            // Neighbor pushes are summed and then normalized, so crowding adds at most unit speed.
            if (u != Vector2.zero)
                v += u.normalized;

            if (playerNear)
            {
                var playerSqrDist = (crowdMemberPos - playerPos).sqrMagnitude;
                // Player avoidance is not normalized, so crowdPlayerAvoidancePower sets its speed
                // directly.
                if (playerSqrDist <= sqrDistBetweenPlayer)
                    v += (crowdMemberPos - playerPos).normalized * crowdPlayerAvoidancePower;
            }


            // Idle members drift in a random direction at randomMove speed, picked anew each
            // frame.
            if (v == Vector2.zero)
                v += Random.insideUnitCircle.normalized * randomMove;

            crowdMemberPos += v * Time.deltaTime;
            // Velocity is integrated here in units per second; height comes from the object, not
            // the member.
            crowd[i].transform.position = new Vector3(crowdMemberPos.x, yPos, crowdMemberPos.y);
            crowdPositions[i] = crowdMemberPos;

            var rand = Random.value;
            // A per-frame chance: 0.001 at 60 frames per second flips a member about every 17
            // seconds on average.
            if (rand < randomChanceTurn)
            {
                // Negating the stored x scale mirrors the member horizontally.
                crowdScalesX[i] *= -1;
                tempScale.x = crowdScalesX[i];
                crowd[i].transform.localScale = tempScale;
            }
        }
    }

    bool IsPlayerNear(float distance)
    {
        switch (crowdShape)
        {
            case CrowdShape.Sphere:
                // Circle test against the radius plus the player spacing, measured from the
                // center.
                return distance < crowdRadius + distBetweenPlayer;
            case CrowdShape.Rectangle:
                Vector2 playerPosition = new Vector2(player.transform.position.x, player.transform.position.z);
                Rect rect = new Rect();
                // An axis-aligned box in world x/z, twice crowdSize plus 10%, widened by
                // distBetweenPlayer; for example, size (2,3) with spacing 2 gives 6.4 by 8.6.
                rect.size = (crowdSize * 2f) * 1.1f + new Vector2(distBetweenPlayer, distBetweenPlayer);
                rect.center = new Vector2(transform.position.x, transform.position.z);
                return rect.Contains(playerPosition);
        }
        return false;
    }

    public void Translate(Vector3 direction)
    {
        transform.position += direction;
        Vector2 dir = new Vector2(direction.x, direction.z);
        // Stored positions are absolute, so they are shifted too; member transforms catch up on
        // the next visible frame.
        for (int i = 0; i < crowdPositions.Length; i++)
        {
            crowdPositions[i] += dir;
        }
        AdjustToNavmesh();
    }

    public void SetPosition(Vector3 position)
    {
        // Same shift as Translate, derived from the jump to the new position.
        Vector3 direction = position - transform.position;
        Vector2 dir = new Vector2(direction.x, direction.z);
        transform.position = position;

        for (int i = 0; i < crowdPositions.Length; i++)
        {
            crowdPositions[i] += dir;
        }
        AdjustToNavmesh();
    }

    private void AdjustToNavmesh()
    {
        adjustDist = 1;
        // Widens the search radius from 1 to 9 units; the first hit sets the height to the NavMesh
        // plus adjustOffset, otherwise the height is left as is.
        while (adjustDist < 10)
        {
            if (UnityEngine.AI.NavMesh.SamplePosition(transform.position, out UnityEngine.AI.NavMeshHit hit, adjustDist, UnityEngine.AI.NavMesh.AllAreas))
            {
                transform.position = new Vector3(transform.position.x, hit.position.y + adjustOffset, transform.position.z);
                adjustDist = 1;
                break;
            }
            adjustDist++;
        }
    }

    #endregion
}
