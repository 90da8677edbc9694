/*
 * Loads a scene additively, or unloads it when unload is true, through the first SceneController
 * found in the loaded scenes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class LoadSceneAdditive : FsmStateAction
  {
    public FsmString sceneName;
    public FsmBool unload;
    public FsmBool setAsActiveScene;

    public override void Reset()
    {
      base.Reset();
      // Newly added actions default to making the loaded scene the active one.
      setAsActiveScene = true;
    }

    public override void OnEnter()
    {
      base.OnEnter();

      SceneController sc = GameObject.FindObjectOfType<SceneController>();

      if (sc)
      {
        if (unload.Value)
          sc.UnloadSpecificScene(sceneName.Value);
        else
          sc.LoadSceneAdditive(sceneName.Value, setAsActiveScene.Value);
      }
      // Reached even when no SceneController was found, so the state never waits here.
      Finish();
    }
  }
}
