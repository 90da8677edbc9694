/*
 * Makes an object usable by a player Interactor. It works out where and how the player should
 * stand to interact. It runs ConditionCollections in order until one reacts. It tells
 * GetNearInteractables when the player trigger enters or leaves. Every frame it shows a child
 * "sign" particle only while its collider is enabled and every condition collection passes for the
 * player. Init can be called ahead of Awake and runs once. It caches the sign particle, the
 * player's Interactor and this object's Collider, which the per-frame toggle depends on.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public event System.Action onSelect;
    public event System.Action onDeselect;

    /// <summary>
    /// Optional point used for distance checks, stand position and facing. Without it, this
    /// object's own transform is used.
    /// </summary>
    [SerializeField] private Transform m_interactionLocation;
    [SerializeField] private Transform _panelPosition;

    /// <summary>
    /// Falls back to this object's position when no panel anchor is set.
    /// </summary>
    public Vector3 panelPosition
    {
        get
        {
            return _panelPosition == null ? this.transform.position : _panelPosition.position;
        }
    }

    public float maxInteractingDistance = 2;
    public float panelYPosition = 1;
    public Interactor currentInteractor { get; set; }
    /// <summary>
    /// The Interactor on the object tagged "Player"; the particle toggle checks conditions against
    /// it.
    /// </summary>
    Interactor playerInteractor;

    [HideInInspector]
    public Collider collider;
    [HideInInspector]
    public ParticleSystem interactionSignParticle;
    [HideInInspector]
    public bool ParticleShow = true;

    public bool rotateTowardLocation;

    /// <summary>
    /// Order matters: Interact tries the collections from first to last.
    /// </summary>
    public ConditionCollection[] conditionCollections = new ConditionCollection[0];

    /// <summary>
    /// Guards Init so that calling it from outside before Awake does no extra work.
    /// </summary>
    private bool initialized = false;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Public and idempotent so other code can force setup before this component's Awake has run.
    /// </summary>
    public void Init()
    {
        if (initialized)
            return;
        initialized = true;

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        // When several children carry the tag, an error is logged and the last one found is kept.
        for (int i = 0; i < particles.Length; ++i)
        {
            if (particles[i].gameObject.CompareTag("InteractionParticles"))
            {
                if (interactionSignParticle != null && interactionSignParticle != particles[i])
                {
                    Debug.LogError("Multiple taged particles", this);
                }
                interactionSignParticle = particles[i];
            }
        }
        if (interactionSignParticle == null)
        {
            if (particles.Length == 0)
            {
                Debug.LogWarning("No particle in child of interactable " + this.name, this);
            }
            else
            {
                Debug.LogWarning("Particle not taged for interactable " + this.name, particles[0]);
            }
        }
        // Needs a GameObject tagged "Player" with an Interactor component to be present when Init
        // runs.
        playerInteractor = GameObject.FindGameObjectWithTag("Player").GetComponent<Interactor>();
        collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Condition collections are initialised in Start, after every Awake, so objects they look up
    /// have finished their own setup.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < conditionCollections.Length; ++i)
        {
            conditionCollections[i].Init();
        }
    }

    private void Update()
    {
        AutoToggleParticle();
    }

    private void AutoToggleParticle()
    {
        if (playerInteractor == null)
        {
            return;
        }
        // A disabled collider hides the sign whatever the conditions say.
        if(collider.enabled == false)
        {
            HideInteractionParticle();
            return;
        }
        // All collections must pass. With an empty array the loop is skipped and the sign is
        // shown.
        for (int i = 0; i < conditionCollections.Length; ++i)
        {
            if (!conditionCollections[i].Check(playerInteractor))
            {
                HideInteractionParticle();
                return;
            }
        }
        ShowInteractionParticle();
    }

    /// <summary>
    /// Measures the full 3D distance from the interaction point, inclusive of the maximum.
    /// </summary>
    public bool CanInteract(Vector3 from)
    {
        return Vector3.Distance(m_interactionLocation ? m_interactionLocation.position : transform.position, from) <= maxInteractingDistance;
    }

    /// <summary>
    /// Builds a pose for the interactor. The point is the interaction location pushed horizontally
    /// toward `from`, at most 90% of the max distance away, facing back at the location. For
    /// example, with a max of 2 and `from` 5 units away, the offset is clamped to 1.8 units.
    /// </summary>
    public Matrix4x4 GetInteractionLocation(Vector3 from)
    {
        Matrix4x4 targetMatrix = Matrix4x4.identity;
        Vector3 interactionPosition = m_interactionLocation ? m_interactionLocation.position : transform.position;
        Vector3 targetPosition = interactionPosition;

        Vector3 toInteraction = from - interactionPosition;
        // Flattening the offset keeps the stand point at the interaction location's height and the
        // facing level.
        toInteraction.y = 0;
        if (toInteraction.magnitude > maxInteractingDistance * 0.9f)
        {
            toInteraction.Normalize();
            toInteraction *= maxInteractingDistance * 0.9f;
        }
        targetPosition += toInteraction;
        // Looking along the negated offset turns the pose to face the interaction point.
        Quaternion targetRotation = Quaternion.LookRotation(-toInteraction, Vector3.up);

        // An explicit location overrides the computed facing, but the position offset still
        // applies.
        if (m_interactionLocation)
        {
            targetRotation = m_interactionLocation.rotation;
        }

        targetMatrix.SetTRS(targetPosition, targetRotation, Vector3.one);

        return targetMatrix;
    }

    /// <summary>
    /// Unpacks the matrix: column 3 is the translation, and columns 2 and 1 are forward and up,
    /// since the scale is one.
    /// </summary>
    public void GetInteractionLocation(Vector3 from, ref Transform target)
    {
        Matrix4x4 matrix = GetInteractionLocation(from);
        target.position = matrix.GetColumn(3);
        target.rotation = Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
    }

    public void Interact(Interactor interactor)
    {
        // Stays set while CheckAndReact runs, so reactions can read the current interactor.
        currentInteractor = interactor;
        for (int i = 0; i < conditionCollections.Length; ++i)
        {
            // Stops at the first collection that passes and reacts, so later collections never run
            // in the same call.
            if (conditionCollections[i].CheckAndReact(interactor))
            {
                currentInteractor.isInteracting = true;
                currentInteractor = null;
                break;
            }
        }
    }

    /// <summary>
    /// Runs exactly one collection, chosen by index; an index out of range is ignored.
    /// </summary>
    public void Interact(Interactor interactor, int interactionIndex)
    {
        if (interactionIndex < 0 || interactionIndex >= conditionCollections.Length)
            return;
        currentInteractor = interactor;
        // Collections marked forceMove re-enable the interactor's PlayerController before the
        // check.
        if (conditionCollections[interactionIndex].forceMove)
        {
            interactor.controller.enabled = true;
        }
        if (conditionCollections[interactionIndex].CheckAndReact(interactor))
        {
            currentInteractor.isInteracting = true;
        }
        // Cleared whether or not the collection reacted.
        currentInteractor = null;
    }

    public void Select()
    {
        if (onSelect != null)
            onSelect.Invoke();
    }

    public void Deselect()
    {
        if (onDeselect != null)
            onDeselect.Invoke();
    }

    /// <summary>
    /// Only colliders tagged "PlayerTrigger" add or remove this object from the near list.
    /// </summary>
    public void OnTriggerEnter(Collider collision)
    {
        if (!collision.gameObject.CompareTag("PlayerTrigger"))
            return;
        ShowPanel();
    }

    public void OnTriggerExit(Collider collision)
    {
        if (!collision.gameObject.CompareTag("PlayerTrigger"))
            return;
        HidePanel();
    }

    public void ShowPanel()
    {
        GetNearInteractables.currentPlayer.AddInteractable(this);
    }

    public void HidePanel()
    {
        GetNearInteractables.currentPlayer.RemoveInteractable(this);
    }

    public void ShowInteractionParticle()
    {
        if (interactionSignParticle == null)
            return;
        // While ParticleShow is false the sign is never started; a particle that is already
        // playing is not stopped here.
        if (!ParticleShow)
            return;
        
        // Skipping Play when already playing avoids restarting the effect each frame from the
        // Update loop.
        if (interactionSignParticle.isPlaying)
        {
            return;
        }
        interactionSignParticle.Play();
    }

    public void HideInteractionParticle()
    {
        if (interactionSignParticle == null)
            return;

        if (!interactionSignParticle.isPlaying)
        {
            return;
        }
        interactionSignParticle.Stop();
    }

    /// <summary>
    /// Sets ParticleShow; called with no argument it blocks the sign from being started.
    /// </summary>
    public void DisableInteractionParticle(bool show = false)
    {
        ParticleShow = show;
    }

    /// <summary>
    /// Draws the interaction radius around the interaction point, then restores the gizmo matrix
    /// and colour it changed.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Transform drawTransform = m_interactionLocation ? m_interactionLocation : transform;
        Matrix4x4 originalGizmosMatrix = Gizmos.matrix;
        Gizmos.matrix = Matrix4x4.TRS(drawTransform.position, drawTransform.rotation, Vector3.one);

        Color tempColor = Gizmos.color;
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(Vector3.zero, maxInteractingDistance);
        Gizmos.color = tempColor;

        Gizmos.matrix = originalGizmosMatrix;
    }
}
