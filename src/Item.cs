/*
 * Models a carryable object with named states, each holding a properties int and a list of
 * actions. Awake caches the optional Rigidbody and Collider and fills each state's hash from its
 * name, which ChangeState then matches to pick the current state. Pick and Deactivate make the
 * body kinematic and disable its collider, Drop undoes both, and Throw frees the body and applies
 * an impulse.
 */
using System;
using UnityEngine;

public class Item : MonoBehaviour
{
    /// <summary>
    /// An action offered by the interaction panel when the player clicks the held item.
    /// </summary>
    [Serializable]
    public class Action
    {
        /// <summary>
        /// actionName reads the display text from Language at this index, so only the index is
        /// stored.
        /// </summary>
        [Incrementer]
        public uint actionNameIndex;

        public Sprite optionalImage;
        public AudioClip optionalClip;
        public Color visualColor = Color.white;

        public ReactionCollection reactionCollection;

        public string actionName
        {
            get { return Language.GetTextAtIndex(actionNameIndex); }
        }
    }

    [Serializable]
    public class State
    {
        public string name;
        [Hash("name")]
        public int hash;
        [PropertiesMask]
        public int properties;
        /// <summary>
        /// Action here is Item.Action, which hides System.Action inside Item.
        /// </summary>
        public Action[] actions = new Action[0];
    }

    public State[] states = new State[0];
    /// <summary>
    /// Index into states; currentState throws IndexOutOfRangeException when it is outside the
    /// array, as with an empty states array.
    /// </summary>
    [SerializeField] private int m_currentState;

    public bool twoHands;
    public Transform leftHandle;
    public Transform rightHandle;

    private Rigidbody m_rigidbody;
    private Collider m_collider;

    public State currentState
    {
        get { return states[m_currentState]; }
    }

    private void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        m_collider = GetComponent<Collider>();

        for (int i = 0; i < states.Length; i++)
        {
            // Overwrites any serialized hash, so ChangeState matches the names as they are at
            // Awake; equal names give equal hashes.
            states[i].hash = Animator.StringToHash(states[i].name);
        }
    }

    public void ChangeState(int hash)
    {
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].hash == hash)
            {
                m_currentState = i;
                // With duplicate names, the first state in the array wins.
                return;
            }
        }
        // With no match, the current state stays unchanged.
        Debug.LogWarning("No state with hash " + hash + " on item " + name, this);
    }

    public void Pick()
    {
        if (m_rigidbody)
            m_rigidbody.isKinematic = true;
        if (m_collider)
            m_collider.enabled = false;
    }

    public void Drop()
    {
        if (m_rigidbody)
            m_rigidbody.isKinematic = false;
        if (m_collider)
            m_collider.enabled = true;
    }

    public void DropAt(Transform location)
    {
        // Moves only the pose and leaves the physics and collider as they are.
        transform.position = location.position;
        transform.rotation = location.rotation;
    }

    public void Throw(Vector3 force)
    {
        if (m_rigidbody)
        {
            m_rigidbody.isKinematic = false;
            m_rigidbody.AddForce(force, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// The item can no longer be picked up nor pushed.
    /// </summary>
    public void Deactivate()
    {
        if (m_rigidbody)
            m_rigidbody.isKinematic = true;
        if (m_collider)
            m_collider.enabled = false;
    }
}
