/*
 * Exposes a character's animator, inventory and states to conditions and reactions. It also tracks
 * whether an interaction animation is in progress. Setting isInteracting to true starts a
 * coroutine that waits for the animator to return to a state tagged "Locomotion", then clears the
 * flag. Each true assignment starts its own coroutine.
 */
using UnityEngine;
using System.Collections;

public class Interactor : MonoBehaviour
{
    public Animator animator { get { return m_animator; } }
    public Inventory inventory { get { return m_inventory; } }
    public StateCollection states { get { return m_states; } }
    public bool isInteracting
    {
        get { return m_isInteracting; }
        set
        {
            m_isInteracting = value;
            if (m_isInteracting)
                StartCoroutine(WaitForInteraction());
        }
    }

    [SerializeField] private Animator m_animator;
    [SerializeField] private Inventory m_inventory;
    public CharacterMotor m_motor;
    [SerializeField] private StateCollection m_states;

    /// <summary>
    /// Hash of the animator state tag that marks the end of an interaction.
    /// </summary>
    private readonly int m_hashLocomotionTag = Animator.StringToHash("Locomotion");

    private bool m_isInteracting;

    public PlayerController controller;

    /// <summary>
    /// Fills the animator, states and motor from nearby components when the component is reset in
    /// the editor; the inventory is not filled here.
    /// </summary>
    private void Reset()
    {
        m_animator = transform.GetNearestComponent<Animator>();
        m_states = transform.GetNearestComponent<StateCollection>();
        m_motor = transform.GetNearestComponent<CharacterMotor>();
    }

    private IEnumerator WaitForInteraction()
    {
        // Waiting one frame gives a trigger set this frame time to move the animator out of
        // locomotion, so the check below does not pass at once.
        yield return null;
        // Only layer 0 is checked, and the wait continues through any transition, even one into
        // locomotion.
        while (m_animator.IsInTransition(0) || m_animator.GetCurrentAnimatorStateInfo(0).tagHash != m_hashLocomotionTag) { yield return null; }
        isInteracting = false;
    }
}
