/*
 * Drives an Animator's locomotion parameters from the movement of a NavMeshAgent found on this
 * object or a parent. Awake caches the components and a starting position. Each Update measures
 * the horizontal displacement since the previous frame and splits it into forward and sideways
 * parts relative to this transform. Those parts are scaled by the agent's speed and written to the
 * Animator. Subclasses hook in before and after that step and must supply a desired look-at
 * direction.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Animator))]
public abstract class AgentAnimatorController : MonoBehaviour
{
    /// <summary>
    /// Parameter names are hashed once here, so the per-frame SetFloat calls skip string lookups.
    /// </summary>
    private readonly int m_speedHash = Animator.StringToHash("Speed");
    private readonly int m_zDirHash = Animator.StringToHash("ZDirection");
    private readonly int m_xDirHash = Animator.StringToHash("XDirection");

    private NavMeshAgent m_navMeshAgent;
    protected NavMeshAgent navMeshAgent { get { return this.m_navMeshAgent; } }

    private Animator m_animator;
    protected Animator animator { get { return this.m_animator; } }

    private Vector3 m_lastFramePosition;
    protected Vector3 lastFramePosition { get { return this.m_lastFramePosition; } }

    void Awake()
    {
        this.m_navMeshAgent = this.GetComponentInParent<NavMeshAgent>();
        this.m_animator = GetComponent<Animator>();
        this.m_lastFramePosition = this.transform.position;

        this.SpecificAwake();
    }


    protected virtual void SpecificAwake(){

    }
    void Update()
    {
        this.SpecificPreUpdate();
               
        Vector3 dir = this.transform.position - m_lastFramePosition;
        // Zeroing y before normalizing keeps vertical motion, such as slopes, out of the
        // direction, so only ground-plane movement drives the blend values.
        dir.y = 0;
        dir.Normalize();


        float angleBetween = Vector3.Angle(dir, transform.forward) * Mathf.Deg2Rad;


        // Vector3.Angle is unsigned (0 to 180 degrees), so the y of the cross product supplies the
        // side. For example, pure sideways motion gives plus or minus pi/2, so z = cos = 0 and x =
        // plus or minus 1 before scaling by speed.
        angleBetween *= Mathf.Sign(Vector3.Cross(dir, transform.forward).y);

        float z = Mathf.Cos(angleBetween);
        float x = Mathf.Sin(angleBetween);

        z *= this.m_navMeshAgent.velocity.magnitude;
        x *= this.m_navMeshAgent.velocity.magnitude;

        Vector3 lookAtDir = this.GetDesiredLookAtDirection().normalized;
        float angle = Vector3.Angle(this.m_navMeshAgent.transform.forward, lookAtDir);
		
        this.m_animator.SetFloat(this.m_speedHash, this.m_navMeshAgent.velocity.magnitude);
        this.m_animator.SetFloat(this.m_zDirHash, z);
        this.m_animator.SetFloat(this.m_xDirHash, x);

        
        this.SpecificPostUpdate();

        // This is stored after SpecificPostUpdate, so the hooks still see the previous frame's
        // position through lastFramePosition.
        this.m_lastFramePosition = this.transform.position;
    }

    protected virtual void SpecificPreUpdate()
    {
        
    }
    protected virtual void SpecificPostUpdate()
    {

    }
    protected abstract Vector3 GetDesiredLookAtDirection();
}
