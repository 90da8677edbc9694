/*
 * Pushes rigidbodies inside a trigger volume, either along the object's forward axis or outward
 * from its center. Colliders that pass the layer and tag filters are tracked as one PushedObject
 * per rigidbody, added on trigger enter and by an overlap query when the component is enabled.
 * Each frame every tracked entry is pushed with a force that ramps from zero to full over time.
 * Bodies with a NavMeshAgent are pushed through their CharacterMotor; other bodies get a physics
 * force. Leaving the volume or disabling the component restores their kinematic state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class PushObjectCollider : MonoBehaviour
{
    [System.Serializable]
    public class PushedObject{
        /// <summary>
        /// Per-body state kept while a rigidbody is inside the volume.
        /// </summary>
        public Rigidbody rigidbody;
        public NavMeshAgent agent;
        public CharacterMotor motor;
        /// <summary>
        /// isKinematic at entry, restored by OnRemove for bodies without an agent.
        /// </summary>
        public bool kinematic;
        /// <summary>
        /// Ramp rate per second; accelerationValue is the current 0–1 ramp factor.
        /// </summary>
        public float acceleration;
        public float accelerationValue;
        public PushedObject(Rigidbody rb, float accel)
        {
            acceleration = accel;
            rigidbody = rb;
            kinematic = rb.isKinematic;
            agent = rb.GetComponent<NavMeshAgent>();
            // Bodies without an agent become dynamic at once; agent bodies are moved through their
            // motor.
            if (!agent) { 
                rb.isKinematic = false;
            } else {
                motor = rb.GetComponent<CharacterMotor>();
            }
        }

        public void Push(Vector3 direction, float force) {

            // Example: acceleration 2 reaches full force after 0.5 s of pushing.
            accelerationValue = Mathf.Clamp01(accelerationValue + Time.deltaTime * acceleration);


            if (agent == null) {
            rigidbody.isKinematic = false;

                // ForceMode.Acceleration ignores mass, so bodies of different masses are
                // accelerated equally.
                rigidbody.AddForce(direction * force * accelerationValue, ForceMode.Acceleration);
            } else { 
                // Unlike the rigidbody branch, this value is multiplied by deltaTime.
                motor.AddExternalForce(direction * force *Time.deltaTime*accelerationValue);
            }
        }
        /// <summary>
        /// Agent bodies are set kinematic rather than restored to their saved state.
        /// </summary>
        public void OnRemove() {
            if (!agent) {
                rigidbody.isKinematic = kinematic;
            } else {
                rigidbody.isKinematic = true;
            }
        }
    }

    public enum PushType { Directional, Spherical}
    private enum ColliderType {Box, Sphere}

    private ColliderType colliderType;
    new Collider collider;
    BoxCollider bc;
    SphereCollider sc;

    public PushType pushType;
    public LayerMask layerMask;
    public string[] tagConstraints;

    public float power = 1;
    public float powerAcceleraion = 1;

    [Header("For Debug")]
    public List<PushedObject> objectsInside = new List<PushedObject>();


    private void Awake() {
        collider = GetComponent<Collider>();
        bc = collider as BoxCollider;
        sc = collider as SphereCollider;

        if(bc != null) {
            colliderType = ColliderType.Box;
        } else if (sc != null) {
            colliderType = ColliderType.Sphere;
        }
    }


    private void Update() {
        // Drops destroyed bodies before the loops dereference them.
        objectsInside.RemoveAll(o => o.rigidbody == null);
        switch (pushType) {
            case PushType.Directional:
                for (int i = 0; i < objectsInside.Count; i++) {
                    
                    // Every tracked body, agent bodies included, is made non-kinematic each frame
                    // before the push.
                    objectsInside[i].rigidbody.isKinematic = false;
                    objectsInside[i].Push(transform.forward, power);
                }
            break;
            case PushType.Spherical:
                for (int i = 0; i < objectsInside.Count; i++) {
                    
                    objectsInside[i].rigidbody.isKinematic = false;
                    // Direction points from the volume's center to the body; a body exactly at the
                    // center gets a zero vector and is not pushed.
                    objectsInside[i].Push((objectsInside[i].rigidbody.transform.position - transform.position).normalized, power);
                }
            break;
        }
        
    }

    private void OnTriggerEnter(Collider other) {
        if (!enabled)
            return;
        AddCollider(other);

    }
    private void OnTriggerExit(Collider other) {
        if (!enabled)
            return;
        // The bit for the object's layer must be set in the mask; layer 8, for example, tests bit
        // 256.
        if ((layerMask.value & (1 << other.gameObject.layer)) == 0)
            return;
        // An empty tag list accepts any tag.
        bool tagged = tagConstraints.Length == 0;
        for (int i = 0; i < tagConstraints.Length; i++) {
            if (other.gameObject.CompareTag(tagConstraints[i]))
                tagged = true;
        }
        if (!tagged)
            return;
        // Falls back to a parent rigidbody, so child colliders map to their body.
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if (rb == null)
            rb = other.GetComponentInParent<Rigidbody>();

        if (rb == null)
            return;

        // The entry for the body is removed on its first matching exit.
        for (int i = 0; i < objectsInside.Count; i++) {
            if (objectsInside[i].rigidbody == rb) {
                objectsInside[i].OnRemove();
                objectsInside.RemoveAt(i);
                break;
            }
        }

    }

    void AddCollider(Collider other) {

        if ((layerMask.value & (1 << other.gameObject.layer)) == 0)
            return;
        bool tagged = tagConstraints.Length == 0;
        for(int i = 0; i < tagConstraints.Length; i++) {
            if (other.gameObject.CompareTag(tagConstraints[i]))
                tagged = true;
        }
        if (!tagged)
            return;
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if (rb == null)
            rb = other.GetComponentInParent<Rigidbody>();
        if (rb == null)
            return;

        // Duplicates are skipped, so a body with several colliders gets a single entry and a
        // single push.
        for (int i = 0; i < objectsInside.Count; i++) { 
            if(objectsInside[i].rigidbody == rb) {
                return;
            }
        }

        objectsInside.Add(new PushedObject(rb, powerAcceleraion));
    }

    private void OnEnable() {
        Collider[] touchingColliders;

        switch (colliderType) {
            case ColliderType.Box:
                // Half extents in world units are the collider size times lossyScale, halved.
                touchingColliders = Physics.OverlapBox(transform.position + bc.center, new Vector3(transform.lossyScale.x * bc.size.x, transform.lossyScale.y * bc.size.y, transform.lossyScale.z * bc.size.z) / 2f, transform.rotation);
                

                break;
            case ColliderType.Sphere:
                touchingColliders = Physics.OverlapSphere(transform.position + sc.center, sc.radius);
                break;
            default:
                touchingColliders = new Collider[0];
                break;
        }

        for (int i = 0; i < touchingColliders.Length; i++) {
            AddCollider(touchingColliders[i]);
        }
    }

    private void OnDisable() {
        // Kinematic states are restored before the list is cleared.
        for (int i = 0; i < objectsInside.Count; i++) { 
                objectsInside[i].OnRemove();
        }


        objectsInside.Clear();

    }
}
