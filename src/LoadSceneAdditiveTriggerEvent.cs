/*
 * Loads a named scene additively through the SceneController on enter and unloads it on exit,
 * unless avoidSceneUnloadOnExit keeps it loaded. The controller is looked up on first use.
 */
using UnityEngine;

public class LoadSceneAdditiveTriggerEvent : TriggerEvent
{
    public string sceneToLoad;
    public bool avoidSceneUnloadOnExit;

    private SceneController m_sceneController;

    public override void OnCustomTriggerEnter()
    {
        if (!m_sceneController)
        {
            m_sceneController = FindObjectOfType<SceneController>();
        }
        m_sceneController.LoadSceneAdditive(sceneToLoad, true);
    }

    public override void OnCustomTriggerExit()
    {
        if (avoidSceneUnloadOnExit)
        {
            return;
        }
        if (!m_sceneController)
        {
            m_sceneController = FindObjectOfType<SceneController>();
        }
        m_sceneController.UnloadSpecificScene(sceneToLoad);
    }
}
