/*
 * Each active frame measures the player's distance to the nearest point on a Bezier trail and
 * drives fog alpha, camera focus and callbacks from it. Moving thickens the fog, and standing
 * still near the trail clears it. A player who stops far away behind opaque fog is moved back near
 * the trail. SetActive starts it and seeds the previous-frame flags.
 */
using UnityEngine;
using UnityEngine.AI;
using Helper.Bezier;
using UnityEngine.Events;

public class TeleportPlayerNearPath : MonoBehaviour {
    [Header("Setup")]
    public float DistanceToTP = 5;
    public float nearDistance = 8;
    public float distanceForceFade = 10;
    private float targetAlpha = 1;
    private float fadeSpeedMultiplier = 1;
    public int steps = 10;
    [Header("References")]
    public SpriteRenderer fog;
    public NavMeshAgent player;
    public BezierSpline path;
    public GameCamera gameCamera;
    public Transform camFocus;

    public AnimationCurve fadeOutSpeed;
    public AnimationCurve fadeInSpeed;
    public AnimationCurve camFocusDistance;
    [Header("Callbacks")]
    public UnityEvent OnStopMoving;
    public UnityEvent OnBeginMoving;
    public UnityEvent OnNearPath;
    public UnityEvent OnFarPath;
    // Temp
    private Vector3 nearestPointOnCurve;
    private Vector3 vectorPlayerPath;
    private float distancePlayerPath;

    private bool wasPlayerMoving;
    private bool wasNearPath;
    private float timer;
    private float OnPathTimer;
    [Header("Debug")]
    public bool activated;

    void Update() {
        if (!activated) return;
        nearestPointOnCurve = path.GetNearestPointOnCurve(player.transform.position, steps);
        nearestPointOnCurve.y = player.transform.position.y;
        vectorPlayerPath = nearestPointOnCurve - player.transform.position;
        distancePlayerPath = vectorPlayerPath.magnitude;
        timer += Time.deltaTime;
        fadeSpeedMultiplier = 1f;

        bool isPlayerMoving = player.desiredVelocity.magnitude > 0;

        bool isNearPath = (distancePlayerPath <= nearDistance);
        // Fully opaque fog counts as far from the trail, so OnNearPath waits until the fog starts
        // to fade.
        if (fog.color.a == 1)
            isNearPath = false;


        if (isNearPath && !wasNearPath) {
            OnNearPath.Invoke();
        } else if (!isNearPath && wasNearPath) {
            OnFarPath.Invoke();
        }

        if (isNearPath) {
            OnPathTimer += Time.deltaTime;
        } else {
            OnPathTimer = 0;
        }

        // Focus points toward the spot 0.1 further in progress; after 2 s near the trail, with
        // camFocusDistance(2) = 3, it sits 3 units from the player.
        Vector3 progressionPoint = path.GetPositionAtProgress(path.GetProgress(player.transform.position, steps) + .1f, steps);

        camFocus.position = player.transform.position + (progressionPoint - player.transform.position).normalized
            * camFocusDistance.Evaluate(OnPathTimer);

        if (isPlayerMoving) {
            targetAlpha = 1;
            if (!wasPlayerMoving) {
                OnBeginMoving.Invoke();
            }
        } else {
            // Beyond distanceForceFade the target alpha keeps its previous value, and the fade
            // runs five times faster.
            if (distancePlayerPath < distanceForceFade) {
                targetAlpha = 0;
            } else {
                fadeSpeedMultiplier = 5;
            }
            if (wasPlayerMoving) {
                OnStopMoving.Invoke();
            }
            // All three must hold: the player is stopped, beyond nearDistance, and the fog is at
            // full alpha.
            if (distancePlayerPath > nearDistance) {
                if (fog.color.a == 1)
                    TeleportPlayer();
            }
        }
        Color newColor = fog.color;
        // Falling alpha samples fadeInSpeed and rising alpha samples fadeOutSpeed, both at the
        // seconds accumulated while active.
        float dur = ((newColor.a > targetAlpha)? fadeInSpeed : fadeOutSpeed).Evaluate(timer);
        newColor.a = Mathf.MoveTowards(newColor.a, targetAlpha, Time.deltaTime * dur * fadeSpeedMultiplier);
        fog.color = newColor;

        wasPlayerMoving = isPlayerMoving;
        wasNearPath = isNearPath;
    }

    private void TeleportPlayer() {
        
        player.enabled = false;
        // vectorPlayerPath points at the trail, so negating it lands the player DistanceToTP from
        // the trail on their own side: 20 units away becomes 5.
        Vector3 targetPosition = nearestPointOnCurve + (vectorPlayerPath.normalized* -DistanceToTP);
        gameCamera.Translate(targetPosition - player.transform.position);
        player.transform.position = targetPosition;
        player.enabled = true;
    }

    public void SetActive(bool state) {
        activated = state;
        if (state) {
            targetAlpha = 0;
            // Seeding from the current motion prevents a spurious OnBeginMoving or OnStopMoving on
            // the first active frame.
            wasPlayerMoving = player.desiredVelocity.magnitude > 0;
            wasNearPath = false;
        }
    }
}
