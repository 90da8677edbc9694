/*
 * Base for visual feedback on an Interactable, driven by two flags: selected (from its events) and
 * hovered (from mouse enter and exit). Apply runs when the first flag turns on, and UnApply runs
 * only when both are off. For example, hover then select applies once. Deselecting while still
 * hovered keeps it applied, and the mouse exit then unapplies it.
 */
using UnityEngine;

public abstract class InteractableFeedback : MonoBehaviour
{
    public Interactable interactable;

    private bool m_selected;
    private bool m_hovered;

    /// <summary>
    /// Defaults to the nearest Interactable, found from this transform, when the component is reset
    /// in the editor.
    /// </summary>
    protected virtual void Reset()
    {
        interactable = transform.GetNearestComponent<Interactable>();
    }

    private void OnEnable()
    {
        // Falls back to an Interactable on the same GameObject.
        if (!interactable)
            interactable = GetComponent<Interactable>();

        if (interactable)
        {
            interactable.onSelect += OnSelectInteractable;
            interactable.onDeselect += OnDeselectInteractable;
        }
    }

    /// <summary>
    /// Unsubscribes in OnDisable so a disabled feedback no longer reacts to select events.
    /// </summary>
    private void OnDisable()
    {
        if (interactable)
        {
            interactable.onSelect -= OnSelectInteractable;
            interactable.onDeselect -= OnDeselectInteractable;
        }
    }

    private void OnSelectInteractable()
    {
        m_selected = true;
        // Apply is skipped when hover already applied the feedback.
        if (!m_hovered)
            Apply();
    }

    private void OnDeselectInteractable()
    {
        m_selected = false;
        if (!m_hovered)
            UnApply();
    }

    public void OnMouseEnter()
    {
        m_hovered = true;
        if (!m_selected)
            Apply();
    }

    private void OnMouseExit()
    {
        m_hovered = false;
        if (!m_selected)
            UnApply();
    }

    protected abstract void Apply();
    protected abstract void UnApply();
}
