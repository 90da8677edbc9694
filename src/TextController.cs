/*
 * Loads the shared Actions text file on Awake, and loads or unloads a scene's text file by name
 * through TextManager.
 */
using UnityEngine;

public class TextController : MonoBehaviour
{
    private SceneController m_sceneController;

    void Awake()
    {
        TextManager.LoadFile("Actions");

    }

    public void UnloadSceneLines(string sceneName)
    {
        TextManager.UnLoadFile(sceneName);
    }

    public void LoadSceneLines(string sceneName)
    {
        TextManager.LoadFile(sceneName);
    }
}
