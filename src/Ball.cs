/*
 * Wraps a Rigidbody ball: Shoot raises onShoot and then applies an impulse along the normalized
 * direction. FixedUpdate records the ball's flat heading from its movement since the previous
 * physics step. Collisions play the hit clip louder for harder impacts.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class Ball : MonoBehaviour
{
    Rigidbody m_rigidbody = null;
    Vector3 m_lastPosition = Vector3.zero;
    public UnityEvent onShoot;

    public AudioClip onHitSound;
    AudioSource audioSource;

    public Vector3 direction
    {
        get;
        private set;
    }

    public Vector3 position
    {
        get { return transform.position; }
    }

    public Vector3 velocity
    {
        get { return m_rigidbody.velocity; }
    }

    void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        m_lastPosition = transform.position;
        audioSource = GetComponent<AudioSource>();
    }

    public void ResetSpeed()
    {
        m_rigidbody.velocity = Vector3.zero;
    }

    public void Shoot(Vector3 direction, float strength)
    {
        onShoot.Invoke();
        m_rigidbody.AddForce(direction.normalized * strength, ForceMode.Impulse);
    }

    void FixedUpdate()
    {
        // Heading is the displacement since the last step with y dropped; if the ball has not
        // moved horizontally, normalizing leaves it zero.
        Vector3 lastDirection = transform.position - m_lastPosition;
        direction = new Vector3(lastDirection.x, 0f, lastDirection.z).normalized;
        m_lastPosition = transform.position;
    } 

    private void OnCollisionEnter(Collision collision)
    {
        if(onHitSound != null)
        {
            // Volume scale is the relative impact speed divided by 10, so a 5 m/s hit plays at
            // half volume.
            audioSource.PlayOneShot(onHitSound, collision.relativeVelocity.magnitude / 10);
        }
    }
}
