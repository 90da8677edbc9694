/*
 * Loads a scene additively, or unloads it, through the scene's SceneController.
 */
using UnityEngine;

public class LoadSceneAdditiveReaction : Reaction
{
    public string scene;
    public bool unload;

    private SceneController m_sceneController;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // The controller is looked up lazily and cached. If none exists, it is searched for again
        // on the next reaction.
        if (!m_sceneController)
        {
            m_sceneController = FindObjectOfType<SceneController>();
        }

        // Without a SceneController, nothing happens.
        if (!m_sceneController)
            return;

        if (unload)
        {
            m_sceneController.UnloadSpecificScene(scene);
        }
        else
        {
            m_sceneController.LoadSceneAdditive(scene, true);
        }
    }
}
