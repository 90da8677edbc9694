/*
 * Holds every Interactable found by Init, including inactive objects and loaded assets that
 * Resources.FindObjectsOfTypeAll returns, and initialises each of them.
 */
using UnityEngine;

public class InteractableReferences : MonoBehaviour
{
    public Interactable[] interactables;

    public void Init()
    {
        interactables = Resources.FindObjectsOfTypeAll<Interactable>();

        foreach (Interactable interactable in interactables)
        {
            interactable.Init();
        }
    }
}
