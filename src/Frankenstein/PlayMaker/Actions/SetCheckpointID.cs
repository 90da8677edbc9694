/*
 * Records checkpoint id together with the name of the scene holding the FSM's GameObject, then
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class SetCheckpointID : FsmStateAction
  {
    public FsmInt id;

    public override void OnEnter()
    {
      base.OnEnter();
      GameDataManager.instance.SetCheckpointID(id.Value, Fsm.GameObject.scene.name);
      Finish();
    }
  }
}
