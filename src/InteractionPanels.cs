using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows, above each interactable near the player and above the held item, one button per available
/// action. Choosing an interactable's action walks the player to it, then interacts.
/// </summary>
public class InteractionPanels : MonoBehaviour
{
    private class Panel
    {
        public Interactable interactable;
        public Vector3 position;
        public List<InteractionButton> buttons = new List<InteractionButton>();
    }

    public static InteractionPanels instance;

    [SerializeField] private InteractionButton m_buttonTemplate;
    [SerializeField] private float m_buttonSpacing = 40f;

    private List<InteractionButton> m_buttons = new List<InteractionButton>();
    private List<Panel> m_panels = new List<Panel>();
    private Panel m_itemPanel;

    // Interaction waiting for the player to reach the interactable.
    private Interactable m_target;
    private Interactor m_targetInteractor;
    private int m_targetIndex;
    private bool m_targetForced;

    private void Awake()
    {
        instance = this;
        m_buttonTemplate.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    private void Update()
    {
        if (m_target == null || !m_targetInteractor.controller.motor.atDestination)
            return;

        Interactable interactable = m_target;
        Interactor interactor = m_targetInteractor;
        bool forced = m_targetForced;
        m_target = null;
        m_targetForced = false;

        if (interactable.CanInteract(interactor.transform.position))
        {
            interactable.Interact(interactor, m_targetIndex);
        }
        else if (forced)
        {
            interactor.controller.enabled = true;
        }
    }

    private void LateUpdate()
    {
        for (int i = m_panels.Count - 1; i >= 0; i--)
        {
            // The interactable was destroyed with its scene.
            if (m_panels[i].interactable == null)
            {
                Release(m_panels[i]);
                m_panels.RemoveAt(i);
                continue;
            }
            Place(m_panels[i]);
        }
        if (m_itemPanel != null)
            Place(m_itemPanel);
    }

    /// <summary>
    /// Called when the player moves by himself: the item actions close and the interaction he was
    /// walking to is given up, unless that walk is forced.
    /// </summary>
    public void OnMove()
    {
        HideItemActions();
        if (!m_targetForced)
            CancelInteraction();
    }

    public void HideAll(bool includeItemActions, bool cancelInteraction)
    {
        for (int i = m_panels.Count - 1; i >= 0; i--)
        {
            Panel panel = m_panels[i];
            m_panels.RemoveAt(i);
            Release(panel);
            panel.interactable.Deselect();
        }

        if (includeItemActions)
            HideItemActions();
        if (cancelInteraction)
            CancelInteraction();
    }

    public void Hide(Interactable interactable)
    {
        Panel panel = GetPanel(interactable);
        if (panel == null)
            return;

        m_panels.Remove(panel);
        Release(panel);
        interactable.Deselect();
    }

    /// <summary>
    /// Shows again the panels of every interactable near the player.
    /// </summary>
    public void ShowAll()
    {
        GetNearInteractables.currentPlayer.ReShowAllNearPanels();
    }

    public void DisplayInteractions(Interactable interactable, Interactor interactor, Vector3 position)
    {
        Panel panel = GetPanel(interactable);
        bool shown = panel != null;
        if (shown)
        {
            Release(panel);
        }
        else
        {
            panel = new Panel();
            panel.interactable = interactable;
        }
        panel.position = position;

        for (int i = 0; i < interactable.conditionCollections.Length; i++)
        {
            ConditionCollection collection = interactable.conditionCollections[i];
            if (!collection.Check(interactor))
                continue;

            int index = i;
            AddButton(panel, collection.actionName, collection.optionalImage, collection.visualColor, delegate
            {
                OnInteractionChosen(interactable, interactor, index);
            });
        }

        if (panel.buttons.Count == 0)
        {
            if (shown)
            {
                m_panels.Remove(panel);
                interactable.Deselect();
            }
            return;
        }

        Place(panel);
        if (!shown)
        {
            m_panels.Add(panel);
            interactable.Select();
        }
    }

    public void DisplayInteraction(Item.Action[] actions, Interactor interactor, Vector3 position, System.Action<int> onChoose)
    {
        HideItemActions();
        CancelInteraction();

        m_itemPanel = new Panel();
        m_itemPanel.position = position;

        for (int i = 0; i < actions.Length; i++)
        {
            Item.Action action = actions[i];
            int index = i;
            AddButton(m_itemPanel, action.actionName, action.optionalImage, action.visualColor, delegate
            {
                if (!CanChoose(interactor))
                    return;

                HideItemActions();
                PlayClip(action.optionalClip);
                onChoose(index);
            });
        }

        Place(m_itemPanel);
    }

    private void OnInteractionChosen(Interactable interactable, Interactor interactor, int index)
    {
        if (!CanChoose(interactor))
            return;

        ConditionCollection collection = interactable.conditionCollections[index];

        HideAll(true, true);
        PlayClip(collection.optionalClip);

        m_target = interactable;
        m_targetInteractor = interactor;
        m_targetIndex = index;
        m_targetForced = collection.forceMove;

        // A forced walk can't be interrupted: Interactable.Interact gives the control back.
        if (collection.forceMove)
            interactor.controller.enabled = false;

        collection.OnBeginMove();

        // An item to pick up is reached where it lies; anything else from where it can be used.
        if (collection.isPickUp)
        {
            interactor.controller.OnInteractableClick(interactable);
        }
        else
        {
            interactor.controller.motor.SetPositionAndRotationDestination(interactable.GetInteractionLocation(interactor.transform.position));
        }
    }

    private void PlayClip(AudioClip clip)
    {
        if (clip != null)
            AudioManager.instance.PlaySoundGlobal(clip, AudioManager.SFX);
    }

    private bool CanChoose(Interactor interactor)
    {
        return interactor.controller.enabled && interactor.controller.canMove && !interactor.isInteracting;
    }

    private void CancelInteraction()
    {
        if (m_target == null)
            return;

        if (m_targetForced)
            m_targetInteractor.controller.enabled = true;
        m_target = null;
        m_targetForced = false;
    }

    private void HideItemActions()
    {
        if (m_itemPanel == null)
            return;

        Release(m_itemPanel);
        m_itemPanel = null;
    }

    private Panel GetPanel(Interactable interactable)
    {
        for (int i = 0; i < m_panels.Count; i++)
        {
            if (m_panels[i].interactable == interactable)
                return m_panels[i];
        }
        return null;
    }

    private void AddButton(Panel panel, string label, Sprite icon, Color color, UnityAction onClick)
    {
        InteractionButton button = GetFreeButton();
        button.button.onClick.RemoveAllListeners();
        button.button.onClick.AddListener(onClick);
        button.Show(label, icon, color);
        panel.buttons.Add(button);
    }

    private InteractionButton GetFreeButton()
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            if (!m_buttons[i].gameObject.activeSelf)
                return m_buttons[i];
        }

        InteractionButton button = Instantiate(m_buttonTemplate, transform);
        m_buttons.Add(button);
        return button;
    }

    private void Release(Panel panel)
    {
        for (int i = 0; i < panel.buttons.Count; i++)
        {
            panel.buttons[i].Hide();
        }
        panel.buttons.Clear();
    }

    private void Place(Panel panel)
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(panel.position);
        screenPosition.z = 0;
        for (int i = 0; i < panel.buttons.Count; i++)
        {
            panel.buttons[i].transform.position = screenPosition + Vector3.up * (m_buttonSpacing * i);
        }
    }
}
