using Helper.Utilities;
using HutongGames.PlayMaker;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to allow the FSM's on SceneChanges to modify the PlaneFader movement
	/// </summary>
	public class BlackFadeOut : FsmStateAction
	{
		public FsmEvent finishEvent;
		public FsmFloat duration = -1;

		public override void OnEnter()
		{
			base.OnEnter();
			PlaneFader.instance.FadeOut(duration.Value, () => {
					Fsm.Event(finishEvent);
					Finish();
				});
		}
	}
}
