/*
 * Serializable tuning for the footballers: the ball and a path of nodes, steering weights, speeds,
 * distance bands, player awareness, and shot strength and loft.
 */
using System;
using UnityEngine;

[Serializable]
public class FootballerAgentSettings : AgentSettings
{
    public Ball ball;
    public Transform path;

    // -----------------------------

    [Header("Behavior")]
    [Range(0f, 1f)]
    public float agentsAvoidanceWeight = 0.3f;
    [Range(0f,1f)]
    public float destinationDirectionWeight = 1f;

    // -----------------------------

    [Header("Speeds")]
    public float speed = 7f;
    public float acceleration = 13f;
    public float angularSpeed = 160f;
    public float lookAtAttenuation = 3f;

    // -----------------------------

    [Header("Distances")]
    public float minDistanceBetweenAgents = 5f;
    public float minDistanceFromBall = 12f;
    public float distanceFromBallRange = 10f;

    // -----------------------------

    [Header("Player")]
    public bool awareOfPlayer = true;
    /// <summary>
    /// Ball-to-player distance under which no footballer is sent to chase the ball.
    /// </summary>
    [ConditionalHide("awareOfPlayer", hideInInspector = true)]
    public float playerIsChasingDistance = 5f;

    // -----------------------------

    [Header("Other")]
    public float controlStrength = 2f;
    public float minStrengthShoot = 3f;
    public float maxStrengthShoot = 40f;
    public float maxStrengthShootDistance = 22f;
    public float maxYDirShoot = 15f;
    /// <summary>
    /// Maps the strength ratio (0 to 1) to the loft ratio; the default straight line makes loft
    /// proportional to strength.
    /// </summary>
    public AnimationCurve YDirFunctionStrength = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    /// <summary>
    /// Upper bound of the random pause after a shot, taken only by agents that had no direction to
    /// move.
    /// </summary>
    public float maxReactionTimeAfterShoot = 2f;
    [Range(0f, 1f)]
    public float chanceToShootTowarsNextNode = 0.1f;
}
