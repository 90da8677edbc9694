/*
 * A player-only reaction whose immediate step logs an error each time it runs.
 */
using UnityEngine;

public class ShowInteractionPanelReaction : PlayerOnlyReaction
{
    [Header("THIS SCRIPT IS OBSOLETE")]
    private static PlayerController m_playerController;

    /// <summary>
    /// Defaults the inherited delay to 1 when the component is reset in the editor.
    /// </summary>
    void Reset()
    {
        delay = 1;
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        if (!m_playerController)
        {
            // The controller is cached in a static field shared by all instances.
            m_playerController = interactor.GetComponent<PlayerController>();
        }

        Debug.LogError("This script is obsolete");
    }
}
