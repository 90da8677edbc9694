/*
 * Hands the scene name, fade settings, loading-screen flag and emotion reset flag to the
 * SceneController singleton. It finishes at once without waiting for the load, and does nothing
 * when no controller exists.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class LoadScene : FsmStateAction
  {
    public FsmString sceneName;
    public FsmFloat fadeDuration = 1f;
    public Color fadeColor = Color.white;
    public FsmBool showLoadingScreen = true;
    public bool resetEmotions = true;

    public override void OnEnter()
    {
      base.OnEnter();

      if(SceneController.instance != null)
        SceneController.instance.FadeAndLoadScene(sceneName.Value, fadeDuration.Value, fadeColor, showLoadingScreen.Value, resetEmotions);
      Finish();
    }
  }
}
