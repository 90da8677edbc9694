using Helper.UI;
using UnityEngine;

public class CustomLoadSceneAction : MenuAction
{
    public string sceneName;

    public override void Execute()
    {
        base.Execute();
        SceneController so = FindObjectOfType<SceneController>();
        so.FadeAndLoadScene(sceneName);
    }
}
