/*
 * Removes a rigidbody object once its speed stays at or below immobileVelocityThreshold for
 * immobileTimeNeeded seconds of physics time. The object either goes back through ObjectsPooler or
 * is destroyed. Each enable refills the timer and skips one physics step.
 */
using Helper.Utilities;
using UnityEngine;

/// <summary>
/// Destroys itself when motionless.
/// </summary>

[RequireComponent( typeof( Rigidbody ) )]
public class MotionlessDestroy : MonoBehaviour
{
    public bool useObjectPooler;

    private Rigidbody m_rigidbody;
    public float immobileVelocityThreshold = 0.2f;
    private bool m_waitInit = true;
    public float immobileTimeNeeded = 5;
    private float immobileTimer = 5;

    void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        immobileTimer = immobileTimeNeeded;
    }

    private void OnEnable()
    {
        m_waitInit = true;
        immobileTimer = immobileTimeNeeded;
    }

    void FixedUpdate()
    {
        // Ugly hack
        if (m_waitInit)
        {
            // The first FixedUpdate after each enable does nothing, so counting starts one step
            // later.
            m_waitInit = false;
            return;
        }
        if (m_rigidbody.velocity.magnitude <= immobileVelocityThreshold)
        {
            immobileTimer -= Time.fixedDeltaTime;
            if (immobileTimer <= 0)
            {
                if (useObjectPooler)
                {
                    ObjectsPooler.instance.Destroy(gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            // Any faster step restarts the full countdown. For example, with 5 s needed, 4 s of
            // rest followed by one fast step means 5 more seconds.
            immobileTimer = immobileTimeNeeded;
        }
    }
}
