/*
 * Keeps the list of interactables near the player and mirrors every change to PlayerController.
 * Interactables add and remove themselves here from their trigger callbacks. Additions and
 * removals notify the controller at once. Every half second, a timer prunes entries whose object
 * has gone inactive or whose collider is disabled, deselecting each one. A player click replays
 * the near notification for every remaining entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetNearInteractables : MonoBehaviour
{
    private static GetNearInteractables _currentPlayer;
    public List<Interactable> nearInteractables = new List<Interactable>();

    private float timer = 0;
    private const float timing = 0.5f;

    /// <summary>
    /// Lazily finds the single instance in the scene and caches it. It is looked up again only
    /// after the cached object is destroyed.
    /// </summary>
    public static GetNearInteractables currentPlayer
    {
        get
        {
            if (_currentPlayer == null)
            {
                _currentPlayer = FindObjectOfType<GetNearInteractables>();
            }
            return _currentPlayer;
        }
    }

    private void Awake()
    {
        // Because this subscribes in Awake, PlayerController.currentPlayer must be resolvable at
        // that point.
        PlayerController.currentPlayer.OnClick += ReShowAllNearPanels;
    }

    private void OnDestroy()
    {
        PlayerController.currentPlayer.OnClick -= ReShowAllNearPanels;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // Subtracting the interval keeps any overshoot. For example, a timer of 0.52 becomes 0.02,
        // so the clean-ups stay near a 0.5 s rhythm.
        if (timer > timing)
        {
            timer -= timing;
            CleanList();
        }
    }

    public void CleanList()
    {
        // Iterates backwards so that RemoveAt does not shift entries that have not been visited
        // yet.
        for (int i = nearInteractables.Count - 1; i >= 0; i--)
        {
            if (!nearInteractables[i].gameObject.activeInHierarchy || !nearInteractables[i].collider.enabled)
            {
                PlayerController.currentPlayer.Deselect(nearInteractables[i]);
                nearInteractables.RemoveAt(i);
            }
        }
    }

    public void ReShowAllNearPanels()
    {
        CleanList();
        for (int i = nearInteractables.Count - 1; i >= 0; i--)
        {
            PlayerController.currentPlayer.OnInteractableNear(nearInteractables[i]);
        }
    }

    /// <summary>
    /// Empties the list without deselecting anything on the controller.
    /// </summary>
    public void Clear()
    {
        nearInteractables.Clear();
    }

    public void AddInteractable(Interactable interactable)
    {
        // Duplicates are not stored, but the controller is told about the interactable even when
        // it was already listed.
        if (!nearInteractables.Contains(interactable))
        {
            nearInteractables.Add(interactable);
        }
        PlayerController.currentPlayer.OnInteractableNear(interactable);
    }

    public void RemoveInteractable(Interactable interactable)
    {
        nearInteractables.Remove(interactable);
        // Deselects even if the interactable was not in the list.
        PlayerController.currentPlayer.Deselect(interactable);
    }
}
