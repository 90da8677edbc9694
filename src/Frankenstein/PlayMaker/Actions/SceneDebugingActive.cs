/*
 * Sends eventTrue or eventFalse to eventTarget depending on the static MenuDebug.sceneDebuging
 * flag, then finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class SceneDebugingActive : FsmStateAction
  {
    public FsmEventTarget eventTarget;
    public FsmEvent eventTrue, eventFalse;

    public override void OnEnter()
    {
      if (MenuDebug.sceneDebuging)
        Fsm.Event(eventTarget, eventTrue);
      else
        Fsm.Event(eventTarget, eventFalse);
      Finish();
    }
  }
}
