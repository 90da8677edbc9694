/*
 * PlayMaker action that watches a Vector3 variable each frame and sends changedEvent whenever the
 * variable differs from the last value seen.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Vector3)]
	[Tooltip("")]
	public class Vector3Changed : FsmStateAction
    {
        [RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Float variable to watch for a change.")]
		public FsmVector3 vector3Variable;

		[Tooltip("Event to send if the float variable changes.")]
		public FsmEvent changedEvent;
        
		[UIHint(UIHint.Variable)]
		[Tooltip("Set to True if the float variable changes.")]
		public FsmBool storeResult;

        private Vector3 previousValue;

        public override void Reset()
		{
			vector3Variable = null;
			changedEvent = null;
			storeResult = null;
		}

        public override void OnEnter()
		{
			// A None variable has nothing to watch, so the action ends on entry.
			if (vector3Variable.IsNone)
			{
				Finish();
				return;
			}
			
			// init previous value
			
			previousValue = vector3Variable.Value;
		}

		public override void OnUpdate()
		{
			// Cleared every frame, so storeResult is true only on a frame where a change was seen.
			storeResult.Value = false;
			
			// Unity's Vector3 inequality is approximate, so very small changes are not reported;
			// the baseline then moves to the new value so each change is sent once.
			if ( vector3Variable.Value != previousValue )
			{
				previousValue = vector3Variable.Value;
				storeResult.Value = true;
				Fsm.Event(changedEvent);
			}
		}

	}
}
