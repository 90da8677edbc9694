/*
 * Pushes a rigidbody back toward the NavMesh every physics step. It samples the nearest NavMesh
 * point within a radius that grows while none is found, and measures only the horizontal distance
 * to it. When the body is off the mesh, it either reverses horizontal velocity or applies a force
 * that strengthens over time.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Rigidbody))]
public class StayInNavmesh : MonoBehaviour
{
    public AnimationCurve replacementStrenght = AnimationCurve.Linear(0,0,1,1);
    public float bumpCooldow = 0.5f;

    private float m_OOB_BumpCooldown;
    private float m_timeOOB;

    private float m_searchingDistance;

    private Rigidbody m_rigidbody;

    private void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        ReplaceObject();
    }

    private void ReplaceObject()
    {
        if(NavMesh.SamplePosition(transform.position, out NavMeshHit hit, m_searchingDistance, -1))
        {
            Vector3 projection = transform.position;
            projection.y = 0;
            Vector3 hitPosition = hit.position;
            hitPosition.y = 0;
            float d = Vector3.Distance(projection, hitPosition);

            if (d > 0.1f)
            {
                // The next search radius becomes 1.5 times the gap, so a 2-unit gap searches 3
                // units next step.
                m_searchingDistance = d * 1.5f;

                // The cooldown only accumulates while the body is on the mesh, so a bump happens
                // only after it has rested there for bumpCooldow seconds; after that, the off-mesh
                // time drives the push curve.
                if(m_OOB_BumpCooldown >= bumpCooldow)
                {
                    m_rigidbody.velocity = new Vector3(-m_rigidbody.velocity.x, m_rigidbody.velocity.y, -m_rigidbody.velocity.z);
                    m_OOB_BumpCooldown = 0;
                }
                else
                {
                    m_timeOOB += Time.fixedDeltaTime;
                    Vector3 direction = (hit.position - transform.position).normalized;
                    m_rigidbody.AddForce(direction * replacementStrenght.Evaluate(m_timeOOB));
                }
            }
            else
            {
                m_OOB_BumpCooldown += Time.fixedDeltaTime;
                m_timeOOB = 0;
            }
        }
        else
        {
            // The radius starts at 0 and grows by 100 units per second while nothing is found,
            // which is 2 units per step at a 0.02 s step.
            m_searchingDistance += Time.fixedDeltaTime * 100;
        }
    }
}
