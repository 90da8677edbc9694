/*
 * Makes a character move away when it comes near another object. Each frame it tests whether
 * characterFlee is inside a circle or a rotated rectangle around characterScary and within its
 * view cone. While inside, Flee sends the motor to a point backDistance away, along a blend of the
 * away direction and the scary object's forward. OnEnterZone and OnExitZone fire only when that
 * state changes. The rectangle test works in the XZ plane, with corners recomputed from the
 * transform on every check.
 */
using UnityEngine;
using Sebastian.Geometry;
using UnityEngine.Events;

public class ScaryCharacter : MonoBehaviour {
    public enum DetectionType { Circle, Rect}

    public Transform characterScary;
    public CharacterMotor characterFlee;

    /// <summary>
    /// Result of the previous frame, used to fire the events only on transitions.
    /// </summary>
    bool previousFleeState;

    public DetectionType detectionType = DetectionType.Rect;
    [EnumConditionalHide("detectionType", "Circle")]
    public float scaryDistance = 2;
    [EnumConditionalHide("detectionType", "Rect")]
    public Vector2 scaryRect = new Vector2(1, 1);

    [Range(0, 360)]
    public float scaryAngle = 135;

    public float backDistance = 2;

    [Header("Editor only")]
    public bool AdjustToNavmeshHeight = true;
    [ConditionalHide("AdjustToNavmeshHeight", hideInInspector = true)]
    public float adjustOffset = 0;
    float adjustDist = 1;

    [Range(0, 1), Tooltip("At 0, the character will flee opposite to the scary, and at 1, it will flee in the forward direction of the scary")]
    public float fleeForward = 1;

    public UnityEvent OnEnterZone, OnExitZone;

    Vector2 selfPosition;
    Vector2 fleePosition;
    Vector2 forward, right;
    Vector2 topLeft, topRight, bottomRight, bottomLeft;

    private void Reset() {
        // Runs when the component is added or reset in the editor, filling defaults from the
        // object tagged Player.
        characterFlee = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMotor>();
        characterScary = transform;
    }

    void UpdateVariables () {
        selfPosition = new Vector2(characterScary.position.x, characterScary.position.z);
        fleePosition = new Vector2(characterFlee.transform.position.x, characterFlee.transform.position.z);

        // Axes are scaled by the matching lossyScale components, so the rectangle grows with the
        // object.
        forward = new Vector2(characterScary.forward.x * characterScary.lossyScale.z, characterScary.forward.z * characterScary.lossyScale.z);
        right = new Vector2(characterScary.right.x * characterScary.lossyScale.x, characterScary.right.z * characterScary.lossyScale.x);

        // Example: at (0, 0), unrotated, unit scale and scaryRect (1, 2), the corners are topLeft
        // (-1, 2), topRight (1, 2), bottomRight (1, -2) and bottomLeft (-1, -2).
        topLeft = selfPosition - right * scaryRect.x + forward * scaryRect.y;
        topRight = selfPosition + right * scaryRect.x + forward * scaryRect.y;
        bottomRight = selfPosition + right * scaryRect.x - forward * scaryRect.y;
        bottomLeft = selfPosition - right * scaryRect.x - forward * scaryRect.y;
    }

    void Start () {


    }

    void Update() {
        // Flee runs every frame while inside.
        if (NeedToFlee()) {
            Flee();
            if (previousFleeState == false) {
                OnEnterZone.Invoke();
            }
            previousFleeState = true;
        } else {
            if(previousFleeState == true) {
                OnExitZone.Invoke();
            }
            previousFleeState = false;
        }
    }

    public void Flee() {

        Vector3 fleeDirection = (characterFlee.transform.position - characterScary.position).normalized;

        // Lerp of two unit vectors is not renormalized: away (1, 0, 0) and forward (0, 0, 1) at
        // 0.5 give (0.5, 0, 0.5), about 0.71 long, so the destination is nearer than backDistance.
        fleeDirection = Vector3.Lerp(fleeDirection, characterScary.forward, fleeForward);

        Vector3 pos = characterFlee.transform.position + fleeDirection * (backDistance);
        // The look target lies 5 units further along the same direction.
        Vector3 objective = characterFlee.transform.position + fleeDirection * (backDistance + 5);

        characterFlee.SetPositionAndLookAt(pos, objective);
        characterFlee.positionOverridenTimer = 1;
        // Removing before adding keeps one subscription despite calls every frame.
        characterFlee.onDestinationSet -= OnChangeDestination;
        characterFlee.onDestinationSet += OnChangeDestination;
    }
    public void OnChangeDestination() {
        characterFlee.onDestinationSet -= OnChangeDestination;
    }

    public bool NeedToFlee() {

        // The range test runs first; in Rect mode it also refreshes the cached positions and
        // corners.
        return IsFleeInRange() && IsFleeInAngle();
    }
    public bool IsFleeInAngle() {
        // The angle is between 0 and 180 and is compared with half of scaryAngle: 135 accepts
        // points within 67.5 degrees of forward, and even 360 rejects a point directly behind,
        // since 180 < 180 is false.
        float angle = Vector3.Angle(characterScary.forward, (characterFlee.transform.position - characterScary.position).normalized);
        return angle < scaryAngle / 2f;
    }

    public bool IsFleeInRange() {

        switch (detectionType) {
            case DetectionType.Circle:
                return Vector3.Distance(characterFlee.transform.position, characterScary.position) < scaryDistance;
            case DetectionType.Rect:
                UpdateVariables();

                return IsInRect();
            default:
                Debug.LogError("WTFFFF");
                break;
        }
        return false;
    }

    /// <summary>
    /// The corners are visited in the order bottomLeft, topLeft, topRight, bottomRight; a positive
    /// IsLeft for any edge rejects the point, so points exactly on an edge count as inside.
    /// </summary>
    bool IsInRect() {
        if (Maths2D.IsLeft(bottomLeft, topLeft, fleePosition) > 0) {
            return false;
        }
        if (Maths2D.IsLeft(topRight, bottomRight, fleePosition) > 0) {
            return false;
        }
        if (Maths2D.IsLeft(topLeft, topRight, fleePosition) > 0) {
            return false;
        }
        if (Maths2D.IsLeft(bottomRight, bottomLeft, fleePosition) > 0) {
            return false;
        }

        return true;
    }
}
