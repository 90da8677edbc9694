/*
 * Hooks a group of ClickableText children to the names manager and shows or hides them all
 * together on open and close. A group with no ClickableText children removes this component at
 * Awake. When checkManagerNextFrame is set, the next Update asks the manager whether every name is
 * found, and if so turns off the nearest interactable's particle.
 */
using UnityEngine;
using Helper.UI;
using UnityEngine.UI;

public class LinkLaboText_Manager : MonoBehaviour {
    public LaboNamesManager manager;
    ClickableText[] allClickableChildren;
    public Interactable nearestInteractable;
    public Button cross;
    bool checkManagerNextFrame;
    // Use this for initialization
    void Awake()
    {
        allClickableChildren = GetComponentsInChildren<ClickableText>();
        if (allClickableChildren.Length == 0)
        {
            // Destroy(this) removes only this component; the return skips subscribing.
            Destroy(this);
            return;
        }
        for (int i = 0; i < allClickableChildren.Length; i++)
        {
            allClickableChildren[i].OnScuccessParam += DiscoverName;
        }
    }
    private void Update()
    {
        if (checkManagerNextFrame)
        {
            if (manager.AreAllNamesDiscovered())
            {
                nearestInteractable.DisableInteractionParticle(true);
            }
            checkManagerNextFrame = false;
        }
    }
    void DiscoverName(string _name)
    {
        checkManagerNextFrame = true;
    }
    public void OnOpen()
    {
        for (int i = 0; i < allClickableChildren.Length; i++)
        {
            allClickableChildren[i].Show();
        }
    }
    public void OnClose()
    {
        for (int i = 0; i < allClickableChildren.Length; i++)
        {
            allClickableChildren[i].Hide();
        }
    }
}
