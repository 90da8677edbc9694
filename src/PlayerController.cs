/*
 * Turns pointer input on walkable ground into CharacterMotor destinations for the player, and
 * opens interaction panels. Pointer enter and move events store the latest PointerEventData and
 * set PointerDown; while it is held, Update keeps calling MoveToPointer. MoveToPointer raycasts
 * against walkLayer, falls back to the UI raycast point, snaps to the NavMesh, and sets the
 * destination. canMove gates movement by combining a local input lock with the PlayMaker global
 * "Paused" bool, and steering also pauses while the motor's positionOverridenTimer runs. Clicking
 * the held item shows its actions plus a drop action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using HutongGames.PlayMaker;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private CharacterMotor m_motor;

    public CharacterMotor motor
    {
        get
        {
            return m_motor;
        }
    }

    [SerializeField]
    private Interactor m_interactor;
    [SerializeField]
    private Inventory m_inventory;

    /// <summary>
    /// Appended as the last choice whenever the held item's action panel opens.
    /// </summary>
    [SerializeField]
    private Item.Action m_dropItemAction;
    public bool PointerDown = false;
    PointerEventData pData = null;
    Camera mainCamera;
    /// <summary>
    /// The last camera position and pointer position used. When neither has changed, MoveToPointer
    /// skips a repeated raycast and path request.
    /// </summary>
    Vector3 previousCamPos = Vector3.zero;
    Vector2 previouspData = Vector2.zero;
    private InteractionPanels m_interactionPanel;
    bool forceKeepItem = false;

    public Interactor interactor
    {
        get
        {
            return m_interactor;
        }
    }

    /// <summary>
    /// Found lazily by currentPlayer and overwritten in Start by whichever controller starts last.
    /// </summary>
    private static PlayerController _currentPlayer;

    public static PlayerController currentPlayer
    {
        get
        {
            if (_currentPlayer == null)
            {
                _currentPlayer = FindObjectOfType<PlayerController>();
            }
            return _currentPlayer;
        }
    }

    /// <summary>
    /// Radius in metres used to snap a clicked point onto the NavMesh.
    /// </summary>
    private const float m_navMeshSampleDistance = 4.0f;
    private const float m_interactionPanelY = 2.7f;
    private const float m_doubleClickGroundAreaSize = 4.0f;
    private Transform m_destinationTarget;
    /// <summary>
    /// Resolved in Awake. canMove reads it, so it must not be used before Awake has run.
    /// </summary>
    private FsmBool paused;
    private bool m_inputLocks;
    public LayerMask walkLayer;
    public System.Action OnClick;

    [SerializeField]
    private Rect m_viewportBounds;

    [Header("Stick movement")]
    [SerializeField]
    private bool m_allowUp = true;
    [SerializeField]
    private bool m_allowDown = true;
    [SerializeField]
    private bool m_allowLeft = true;
    [SerializeField]
    private bool m_allowRight = true;

    /// <summary>
    /// Return true if player is allowed to move like not in a cutscene.
    /// </summary>
    public bool canMove
    {
        get
        {
            return !m_inputLocks && !paused.Value;
        }
    }

    private void Reset()
    {
        m_motor = GetComponent<CharacterMotor>();
        m_interactor = GetComponent<Interactor>();
        m_inventory = transform.GetNearestComponent<Inventory>();
    }

    private void Awake()
    {
        mainCamera = Camera.main;
        paused = FsmVariables.GlobalVariables.GetFsmBool("Paused");
    }

    private void Start()
    {
        m_destinationTarget = new GameObject("Player Target").transform;
        m_interactionPanel = InteractionPanels.instance;
        // Level 1 selects the second entry of speedLevels, which is 5 by default.
        m_motor.SetSpeedLevel(1);

        _currentPlayer = this;
    }

    private void Update()
    {
        // Steering by the held pointer is ignored until the override timer runs out.
        if (m_motor.positionOverridenTimer > 0f)
        {
            m_motor.positionOverridenTimer -= Time.deltaTime;
            return;
        }

        // Re-aims every frame while the button is held, so dragging steers the character.
        if (PointerDown)
        {
            if (pData != null)
                MoveToPointer(pData);
        }
    }

    public void OnPointerEnter(BaseEventData data)
    {
        if (!enabled)
        {
            return;
        }
        if (!canMove)
        {
            return;
        }

        // This local hides the field, which is updated below only for left-button events.
        PointerEventData pData = (PointerEventData)data;

        if (pData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        PointerDown = true;
        m_interactionPanel.OnMove();
        this.pData = pData;
        // OnClick is raised on enter only, not on pointer moves.
        if (OnClick != null)
            OnClick();
    }

    public void OnPointerMove(BaseEventData data)
    {
        if (!enabled)
        {
            return;
        }
        if (!canMove)
        {
            return;
        }

        PointerEventData pData = (PointerEventData)data;

        if (pData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        PointerDown = true;
        m_interactionPanel.OnMove();
        this.pData = pData;
    }

    public void OnPointerExit(BaseEventData data)
    {
        // Release is not gated by enabled or canMove, so PointerDown is always cleared for the
        // left button.
        PointerEventData pData = (PointerEventData)data;
        if (pData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        PointerDown = false;
        m_interactionPanel.OnMove();
    }
    public void OnGroundClick(BaseEventData data)
    {
        if (!enabled)
        {
            return;
        }

        // Ground clicks are ignored during an interaction so they don't pull the character away.
        if (m_interactor.isInteracting)
        {
            return;
        }

        if (!canMove)
        {
            return;
        }
        m_interactionPanel.OnMove();
        pData = (PointerEventData)data;
        MoveToPointer(pData);
    }

    private void MoveToPointer(PointerEventData pData)
    {
        if (!enabled)
        {
            return;
        }

        // Make sure player is pressing left click
        if (pData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (!canMove)
        {
            return;
        }
        // Make sure player has moved the cursor
        if (pData.position == previouspData && mainCamera.transform.position == previousCamPos)
        {
            return;
        }
        Vector3 position = Vector3.zero;
        Ray ray = Camera.main.ScreenPointToRay(pData.position);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, walkLayer))
        {
            position = hit.point;
        }
        else
        {
            var pRaycast = pData.pointerCurrentRaycast;
            position = pRaycast.worldPosition;
            // A zero worldPosition is treated as "nothing hit", and the click is dropped.
            if (position == Vector3.zero)
            {
                return;
            }
        }

        // Stored only after a usable point is found, so a failed raycast is retried next frame.
        previousCamPos = mainCamera.transform.position;
        previouspData = pData.position;

        NavMeshHit navHit;
        // Snaps to the nearest NavMesh point within 4 m. Otherwise the raw point is passed on to
        // the motor.
        if (NavMesh.SamplePosition(position, out navHit, m_navMeshSampleDistance, NavMesh.AllAreas))
        {
            m_motor.SetDestination(navHit.position);
        }
        else
        {
            m_motor.SetDestination(position);
        }
    }

    private Vector3 GetNearestNavmeshPos(Vector3 position)
    {
        // Steps the query 0.5 m at a time in the direction of the character until sampling
        // succeeds. For example, a point 10 m away needs at most about 20 steps before reaching
        // the character's position.
        Vector3 move = (transform.position - position).normalized / 2;
        NavMeshHit hit;

        while (!NavMesh.SamplePosition(position, out hit, m_navMeshSampleDistance, NavMesh.AllAreas))
        {
            position += move;
        }

        return hit.position;
    }

    public void OnInteractableClick(Interactable interactable)
    {
        // Move before interaction animation
        m_motor.SetPositionAndRotationDestination(interactable.transform);
    }

    public void OnInteractableNear(Interactable interactable)
    {
        // Display list of choices
        ShowInteractionPanel(interactable);
    }

    public void Deselect()
    {
        m_interactionPanel.HideAll(false, false);
    }
    public void Deselect(Interactable interactable)
    {
        m_interactionPanel.Hide(interactable);
    }

    /// <summary>
    /// Callback of clicking on the item in the character's hand.
    /// </summary>
    public void OnPlayerInteractableClick()
    {
        if (m_interactor.isInteracting)
        {
            return;
        }

        if (forceKeepItem)
        {
            return;
        }

        // Stops walking before the panel opens, even when the hand turns out to be empty.
        m_motor.Stop();
        Item item = m_inventory.GetItem();

        if (item == null)
        {
            return;
        }

        // Add default drop action
        Item.Action[] actions = new Item.Action[item.currentState.actions.Length + 1];
        for (int i = 0; i < item.currentState.actions.Length; i++)
        {
            actions[i] = item.currentState.actions[i];
        }
        actions[actions.Length - 1] = m_dropItemAction;

        m_interactionPanel.DisplayInteraction(
              actions
            , interactor
            , transform.position + Vector3.up * m_interactionPanelY
            , delegate (int index)
            {
                // The index refers to the combined array captured here, drop action included.
                actions[index].reactionCollection.React(interactor);
            }
        );
    }

    /// <summary>
    /// Shows the little UI helper to the player to tell him of all possible interactions.
    /// </summary>
    public void ShowInteractionPanel(Interactable interactable)
    {
        if (interactable)
        {
            m_interactionPanel.DisplayInteractions(interactable, interactor, interactable.panelPosition + Vector3.up * interactable.panelYPosition);
        }
    }

    public void TogglePlayerInteractivity(bool _canMove, bool stopWalk = true)
    {
        Debug.Log("CanMove : " + _canMove);
        // Also read by canMove, so every pointer handler ignores input while locked.
        m_inputLocks = !_canMove;
        if (!_canMove && stopWalk)
        {
            PointerDown = false;
            m_motor.Stop();
            // Played directly because Stop only retargets and the arrival callback may not run
            // yet.
            m_motor.PlayStopEvent();
        }
        // Animator root motion follows the same permission as input.
        m_motor.m_animator.applyRootMotion = _canMove;
    }

    public void TogglePlayerInteractivity(bool _canMove)
    {
        TogglePlayerInteractivity(_canMove, true);
    }

    public void ForceKeepItem(bool value)
    {
        // While true, clicking the held item shows no panel.
        forceKeepItem = value;
    }
}
