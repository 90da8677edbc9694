/*
 * Reloads saved game data through GameDataManager, then finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class LoadLastSave : FsmStateAction
  {
    public override void OnEnter()
    {
      base.OnEnter();
      GameDataManager.instance.Load();
      Finish();
    }
  }
}
