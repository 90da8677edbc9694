/*
 * Calls ClearAllTagsAndCounters on the FictionGlobalObjects singleton, then finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using FictionEngine.Engine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class ResetAllGlobalTags : FsmStateAction
  {
    public override void OnEnter()
    {
      FictionGlobalObjects.instance.ClearAllTagsAndCounters();
      Finish();
    }
  }
}
