/*
 * Fires sendEvent and finishes once the owner's forward direction points within tolerance degrees
 * of the target. Without everyFrames it checks once on entry and then finishes; with everyFrames
 * it keeps checking every update.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Frankenstein.PlayMaker.Actions
{
	public class IsLookingAt : FsmStateAction 
	{
		public FsmOwnerDefault gameObject;
		public FsmGameObject target;
		public FsmFloat tolerance;
		public FsmEvent sendEvent;
		public bool everyFrames;

    public override void OnEnter()
    {
      base.OnEnter();

      Check();

      if(!everyFrames && !Finished)
      {
        Finish();
      }
    }

    public override void OnUpdate()
    {
      base.OnUpdate();

      Check();
    }

    public void Check()
    {
      GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
      // Vector3.Angle returns 0 to 180 degrees. With tolerance 30, a target 20 degrees off to the
      // side fires the event, but a target exactly 30 degrees off does not.
      float angle = Vector3.Angle(go.transform.forward, (target.Value.transform.position - go.transform.position).normalized);

      if(angle < tolerance.Value)
      {
        Fsm.Event(sendEvent);
        Finish();
      }
    }
  }
}
