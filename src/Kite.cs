/*
 * Flies a kite above the avatar's hand. positionFocus is the point the Rigidbody is driven toward,
 * and it moves only when the hand gets farther than maxDistance away horizontally. Trigger volumes
 * tagged "KiteCollide" add repulsion while the kite is inside them. Each frame the kite also eases
 * its rotation toward the avatar's facing, wobbles the mesh and stretches a particle system from
 * near the hand toward the kite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Kite : MonoBehaviour
{
    public GameObject targetAvatar;
    public Transform avatarHand;
    public float maxDistance;
    public float speed;
    Vector3 positionFocus;

    public float yDistance;

    Vector3 one = new Vector3();

    Quaternion targetOrientation;
    bool changeMove;

    public GameObject particules;
    ParticleSystem particleSystem;

    public float yParticlesOffset;

    float randomOffsetTime;

    public Vector3 positionRepulse;
    public GameObject meshGo;

    Rigidbody rb;

    bool onCollider;

    public struct KiteCollider
    {
        public Vector3 pos;
        public GameObject go;
        public Vector3 repulsiveForce;

        public KiteCollider(GameObject gameObject)
        {
            go = gameObject;
            pos = gameObject.transform.position;
            repulsiveForce = Vector3.zero;
        }
    }


    public List<KiteCollider> collidersApplyingForces = new List<KiteCollider>();
    public List<KiteCollider> collidersApplyingForcesDecrease = new List<KiteCollider>();
    public List<KiteCollider> collidersApplyingForcesIncrease = new List<KiteCollider>();


    Vector3 repulsForce;

    // Start is called before the first frame update
    void Start()
    {
        // Start and OnEnable both put the kite yDistance above the hand and reset the focus there.
        transform.position = new Vector3(avatarHand.position.x, avatarHand.position.y + yDistance, avatarHand.position.z);
        positionFocus = transform.position;

        particules.transform.position = targetAvatar.transform.position;
        particleSystem = particules.GetComponent<ParticleSystem>();

        randomOffsetTime = UnityEngine.Random.Range(0f, 10f);

        rb = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        transform.position = new Vector3(avatarHand.position.x, avatarHand.position.y + yDistance, avatarHand.position.z);
        positionFocus = transform.position;

        particules.transform.position = targetAvatar.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // This is the horizontal distance only, on x and z, between the focus and the hand; height
        // is ignored.
        float distanceTarget = Mathf.Sqrt((positionFocus.x - avatarHand.position.x) * (positionFocus.x - avatarHand.position.x) + (positionFocus.z - avatarHand.position.z) * (positionFocus.z - avatarHand.position.z));
        // Both conditions must hold, so a maxDistance below 1 behaves as 1.
        if (distanceTarget > maxDistance && distanceTarget > 1.0f)
        {
            MoveTo(distanceTarget);
            
        }

        // targetOrientation is updated only in MoveTo, so rotation keeps easing toward the last
        // target it set.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetOrientation, Time.deltaTime);


        
        // Speed is twice the gap per second toward the focus, minus the summed repulsion; a 3-unit
        // gap gives 6 units/s.
        rb.velocity = (positionFocus - transform.position).normalized * (Vector3.Distance(transform.position, positionFocus)) * 2 - repulsForce;
        


        // The offset adds up frame by frame on the mesh child. The phase comes from
        // randomOffsetTime, set in Start, so the motion is out of step with other instances.
        meshGo.transform.position += new Vector3(.005f * Mathf.Sin(Time.time * 2f + randomOffsetTime), .0015f * Mathf.Sin(Time.time + randomOffsetTime), 0 );

        SetParticules();

    }

    private void SetParticules()
    {

        Vector3 avatarPos = avatarHand.position;


        Vector3 fwd = (transform.position - avatarPos).normalized;

        // Particles start 1.25 units from the hand along the hand-to-kite direction, and their
        // start speed is set to the remaining distance to the kite.
        avatarPos += fwd * 1.25f;
        particules.transform.forward = fwd;
        particules.transform.position = avatarPos;

        float particleMaxDistance = Vector3.Distance(particules.transform.position, transform.position);
        particleSystem.startSpeed = particleMaxDistance;

        var particlesVelocity = particleSystem.velocityOverLifetime;
        particlesVelocity.enabled = true;
        particlesVelocity.x = .03f * Mathf.Sin(Time.time * 2f + randomOffsetTime);
    }

    void MoveTo(float distance)
    {
        Vector3 direction = new Vector3(avatarHand.position.x - positionFocus.x, avatarHand.position.y - positionFocus.y + yDistance, avatarHand.position.z - positionFocus.z);
 
        // The focus moves from the kite's position by the excess distance toward the raised hand
        // point; with maxDistance 5 and distance 8 it moves 3 units.
        positionFocus = transform.position + direction.normalized * (distance - maxDistance);
        repulsForce = Vector3.zero;

        #region FORCES

        for (int i = collidersApplyingForces.Count - 1; i >= 0; i--)
        {
            KiteCollider collider = collidersApplyingForces[i];
            Vector3 colliders_pos = collider.go.transform.position;
            Vector3 distManhattan = new Vector3(colliders_pos.x - transform.position.x, colliders_pos.y - transform.position.y, colliders_pos.z - transform.position.z);
            // The force points from the kite toward the collider with magnitude 5/max(distance,
            // 1): 2.5 at 2 units and 5 within 1 unit. Because the sum is subtracted from velocity,
            // it pushes the kite away.
            collider.repulsiveForce = distManhattan.normalized * 1 / Mathf.Clamp(distManhattan.magnitude, 1, distManhattan.magnitude ) * 5 ;
            repulsForce += collider.repulsiveForce;
        }

        for (int i = collidersApplyingForcesDecrease.Count - 1; i >= 0; i--)
        {
            KiteCollider c = collidersApplyingForcesDecrease[i];
            c.repulsiveForce -= c.repulsiveForce / 80;
            repulsForce -= c.repulsiveForce;

            if (c.repulsiveForce.magnitude < .1f)
            {
                collidersApplyingForcesDecrease.RemoveAt(i);
            }
        }
        #endregion

        // This rotation turns the kite's forward onto the avatar's forward, applied on top of the
        // current rotation.
        targetOrientation = Quaternion.FromToRotation(transform.forward, targetAvatar.transform.forward) * transform.rotation;
        // Beyond 10 units the repulsion is dropped, so the kite catches up without resistance.
        if (distance > 10f)
            repulsForce = Vector3.zero;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "KiteCollide")
        {
            onCollider = true;
            positionRepulse = col.gameObject.transform.position;
            KiteCollider kiteCol = new KiteCollider(col.gameObject);
            collidersApplyingForces.Add(kiteCol);
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "KiteCollide")
        {
            onCollider = false;
            // Every entry for the exiting object moves to the decrease list; the backward loop
            // keeps removals from skipping entries.
            for (int i = collidersApplyingForces.Count - 1;  i >= 0; i--)
            {
                if (collidersApplyingForces[i].go == col.gameObject)
                {
                    collidersApplyingForcesDecrease.Add(new KiteCollider(col.gameObject));
                    collidersApplyingForces.RemoveAt(i);
                }
            }
        }
    }
}
