/*
 * Reveals the transforms supplied by animationManager, either through Reveal or, with
 * actAsTrigger, when the player comes within distanceFromPlayer of any target. Normal reveals
 * everything at once. Spread reveals each target at distance/spreadSpeed seconds. NormalizedSpread
 * maps each target's distance, divided by the farthest one, through spreadCurve onto
 * 0..spreadDuration seconds. Update runs Listening while m_listening is set and Revealing
 * otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class RevealGroup : MonoBehaviour
{
    [Header("Type")]
    public Type type;
    [Header("Animation")]
    public RevealAnimationManager animationManager;
    [Header("Trigger")]
    public bool actAsTrigger;

    [EnumConditionalHide("type", "Spread")] public float spreadSpeed = 1;
    [EnumConditionalHide("type", "NormalizedSpread")] public float spreadDuration = 3;
    [EnumConditionalHide("type", "NormalizedSpread")] public AnimationCurve spreadCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [ConditionalHide("actAsTrigger", hideInInspector = true)] public float distanceFromPlayer = 2;
    /// <summary>
    /// The range is stored squared so checks can use SqrMagnitude without a square root; Start
    /// recomputes it from distanceFromPlayer.
    /// </summary>
    protected float distanceFromPlayerSqr = 4;

    [Header("Events")]
    public UnityEvent onReveal = new UnityEvent();

    protected Transform[] m_transforms;
    protected Transform m_player;

    /// <summary>
    /// Maps each pending transform to its reveal time in seconds after Reveal; null when no spread
    /// is scheduled.
    /// </summary>
    private Dictionary<Transform, float> m_dictionary;

    private float m_timer;
    public bool m_listening = true;
    bool m_revealed;


    protected void Start()
    {
        m_player = GameObject.FindGameObjectWithTag("Player").transform;

        if (animationManager)
        {
            m_transforms = animationManager.GetTransforms();
        }
        else
        {
            Debug.LogError("Animation Manager is missing !", gameObject);
        }

        distanceFromPlayerSqr = distanceFromPlayer * distanceFromPlayer;

        // Groups that are not triggers stop listening and stay disabled until Reveal enables them.
        if (!actAsTrigger)
        {
            m_listening = false;
            enabled = false;
        }
    }

    private void OnEnable()
    {
        // Once revealed, the group turns itself back off whenever it is enabled.
        if (m_revealed)
        {
            enabled = false;
        }
    }

    private void OnDisable()
    {
        if (m_dictionary != null && !m_revealed)
        {
            enabled = true;
        }
    }

    public void Reveal(Transform from)
    {
        // Stops listening so the trigger fires only once, and restarts the spread clock.
        m_listening = false;
        m_timer = 0;
        switch (type)
        {
            case Type.Normal:
                for (int i = 0; i < m_transforms.Length; i++)
                {
                    if (animationManager)
                        animationManager.RevealObjectAtIndex(i);
                }
                enabled = false;
                m_revealed = true;
                break;
            case Type.Spread:
                m_dictionary = new Dictionary<Transform, float>();
                for (int i = 0; i < m_transforms.Length; i++)
                {
                    // With spreadSpeed 2, a target 6 units from the source is revealed 3 seconds
                    // later.
                    var dist = Vector3.Distance(from.position, m_transforms[i].position);

                    m_dictionary.Add(m_transforms[i], dist / spreadSpeed);
                }

                enabled = true;
                break;
            case Type.NormalizedSpread:
                // The farthest distance is found from squared values, with one square root at the
                // end. For distances 0, 5 and 10, a linear curve and a duration of 3, the reveal
                // times are 0, 1.5 and 3 s. If every target sits at the source, max is 0 and the
                // raw distances of 0 are used.
                var max = 0f;
                for (int i = 0; i < m_transforms.Length; i++)
                {
                    var dist = Vector3.SqrMagnitude(from.position - m_transforms[i].position);

                    if (dist > max)
                        max = dist;
                }
                max = Mathf.Sqrt(max);

                m_dictionary = new Dictionary<Transform, float>();
                for (int i = 0; i < m_transforms.Length; i++)
                {
                    var dist = Vector3.Distance(from.position, m_transforms[i].position);

                    if (max != 0)
                        dist /= max;

                    m_dictionary.Add(m_transforms[i], Mathf.Lerp(0, spreadDuration, spreadCurve.Evaluate(dist)));
                }

                enabled = true;
                break;
        }

        onReveal.Invoke();
    }

    public void Update()
    {
        if (m_listening)
        {
            Listening();
        }
        else
        {
            Revealing();
        }
    }

    public virtual void Listening()
    {
        for (int i = 0; i < m_transforms.Length; i++)
        {
            // Targets are tested in array order; the first one in range becomes the spread source.
            var dist = Vector3.SqrMagnitude(m_transforms[i].position - m_player.position);

            if (dist <= distanceFromPlayerSqr)
            {
                m_listening = false;
                Reveal(m_transforms[i]);
                break;
            }
        }
    }

    public virtual void Revealing()
    {
        if (m_dictionary == null)
            return;

        m_timer += Time.deltaTime;
        // Due entries are collected and removed after the loop, since removing from a Dictionary
        // while enumerating it throws.
        var toDelete = new List<Transform>();

        foreach (var item in m_dictionary)
        {
            if (m_timer >= item.Value)
            {
                // Array.IndexOf converts the key back to the index that the manager uses.
                animationManager.RevealObjectAtIndex(Array.IndexOf(m_transforms, item.Key));
                toDelete.Add(item.Key);
            }
        }

        foreach (var item in toDelete)
        {
            m_dictionary.Remove(item);
        }

        if (m_dictionary.Count == 0)
        {
            enabled = false;
            m_timer = 0;
            m_dictionary = null;
            m_revealed = true;
        }
    }


    /// <summary>
    /// With the schedule dropped, Revealing returns at once and the pending reveals never fire.
    /// </summary>
    public void CancelRevealing()
    {
        m_dictionary = null;
    }

    public enum Type
    {
        Normal,
        Spread,
        NormalizedSpread
    }
}
