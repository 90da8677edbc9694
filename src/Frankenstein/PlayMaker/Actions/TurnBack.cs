/*
 * PlayMaker action that steps a character a short distance straight away from a target and turns
 * it to face away. It finishes when the motor reports arrival or when another destination is set.
 * It can also disable the PlayerController meanwhile, re-enabling it on finish or exit.
 */
namespace Frankenstein.PlayMaker.Actions
{
	using HutongGames.PlayMaker;
	using UnityEngine;
	using UnityEngine.Events;
    public class TurnBack : FsmStateAction
    {
        [ObjectType(typeof(CharacterMotor))]
        public FsmObject characterMotor;
		private CharacterMotor motor;
		public FsmGameObject target;
		public FsmFloat backDistance = 0.5f;
		public FsmBool disablePlayerDuring = false;
		PlayerController controller;
        public override void OnEnter()
		{
			base.OnEnter();
            motor = (CharacterMotor)characterMotor.Value;
            Vector3 direction = (motor.transform.position -target.Value.transform.position).normalized;
			Vector3 newPosition = motor.transform.position + direction * backDistance.Value;
			// With the motor at (0,0,0), the target at (2,0,0) and backDistance 0.5, the motor
			// moves to (-0.5,0,0) and looks toward (-5.5,0,0). If both positions match, the
			// normalized zero vector leaves it in place.
			Vector3 newTarget = motor.transform.position + direction * (backDistance.Value + 5);
			motor.SetPositionAndLookAt(newPosition,newTarget);
			// The handler is attached only after the move is requested, so only a later
			// destination change reaches it.
			motor.onDestinationSet += OnChangeDestination;

            if (disablePlayerDuring.Value)
            {
                controller = motor.GetComponent<PlayerController>();
                if (controller != null) controller.enabled = false;
            }
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (motor.atDestination)
            {
                OnFinish();
            }
        }
		public void OnChangeDestination()
		{
			// The handler unsubscribes itself, so a further destination change cannot finish this
			// action again.
			motor.onDestinationSet -= OnChangeDestination;
			OnFinish();
		}
		void OnFinish()
		{
			if (disablePlayerDuring.Value && controller != null) controller.enabled = true;
			Finish();
		}

		public override void OnExit()
		{
            base.OnExit();

            // Unsubscribing on exit stops a destination set after the state has left from calling
            // back into this action.
            if (motor != null) motor.onDestinationSet -= OnChangeDestination;
            if (disablePlayerDuring.Value && controller != null) controller.enabled = true;
        }
	}
}
