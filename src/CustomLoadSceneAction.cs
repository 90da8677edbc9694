/*
 * Runs the base menu action, then calls FadeAndLoadScene with sceneName on the first
 * SceneController found in the scene.
 */
using Helper.UI;
using UnityEngine;

public class CustomLoadSceneAction : MenuAction
{
    public string sceneName;

    public override void Execute()
    {
        base.Execute();
        SceneController sceneController = FindObjectOfType<SceneController>();
        sceneController.FadeAndLoadScene(sceneName);
    }
}
