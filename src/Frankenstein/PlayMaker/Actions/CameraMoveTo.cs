/*
 * Moves the game camera to a target Transform by having it follow a temporary helper object that
 * slides from the camera's current raw target position. OnEnter creates the helper and puts the
 * camera in FollowPoint mode on it, then OnEnter and OnUpdate both call Move. Move advances a
 * 0-to-1 timer and places the helper by the chosen MoveType. Once the timer is 1 and the camera is
 * within 0.5 units of the target, the camera goes Immobile, the helper is destroyed and the action
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to allow the inGameCamera to move
	/// </summary>
	public class CameraMoveTo : FsmStateAction
	{
		public Transform target;
		public Transform movingTarget;

		public GameCamera m_cam;

		[ObjectType(typeof(MoveType))]
		public FsmEnum moveType;
		public FsmAnimationCurve moveCurve;

		public Vector3 startingPosition;
		public Vector3 endPosition;
		public float timer = 0;
		public FsmFloat lerpDamping = 1;

		public FsmFloat timeToReachTarget = 1;
		public bool followExactly;

		public FsmBool overrideAttenuation;
		public FsmAnimationCurve attenuation;
		public FsmFloat attenuationValue;

		public enum MoveType
		{
			Linear,
			Lerp,
			Curve
		}

		public override void Reset()
		{
			base.Reset();
			timeToReachTarget = 1;
			lerpDamping = 1;
			moveCurve = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			if (m_cam == null)
			{
				m_cam = Object.FindObjectOfType<GameCamera>();
			}
			movingTarget = new GameObject(Fsm.GameObject.name + "_FSM-CameraMove_Target").transform;
			timer = 0;
			startingPosition = m_cam.GetRawTargetPosition();
			endPosition = target.position;
			movingTarget.position = startingPosition;

			m_cam.SetMode(GameCamera.Mode.FollowPoint, new object[] { movingTarget });

			if(followExactly)
			{
				m_cam.ReachTarget();
			}

			Move();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			Move();
		}

		private void Move()
		{
			if (timer >= 1 && Vector3.Distance(m_cam.GetRawTargetPosition(), target.position) < 0.5f)
			{
				m_cam.SetMode(GameCamera.Mode.Immobile);
				Object.Destroy(movingTarget.gameObject);
				Finish();
				return;
			}
			if (followExactly)
			{
				m_cam.ReachTarget();
			}
			else if(overrideAttenuation.Value)
			{
				m_cam.attenuation = attenuation.curve.Evaluate(timer);
			}

			// With timeToReachTarget 2 at 60 fps, the timer gains about 0.0083 per frame and
			// reaches 1 after about two seconds.
			timer += Time.deltaTime / timeToReachTarget.Value;

			if (timer >= 1)
			{
				timer = 1;
			}

			// Re-read every frame so a moving target is still tracked.
			endPosition = target.position;

			switch ((MoveType)moveType.RawValue)
			{
				case MoveType.Linear:
					movingTarget.position = Vector3.Lerp(startingPosition, endPosition, timer);
					break;
				case MoveType.Lerp:
					// Ignores the timer and eases toward the target, but finishing still waits for
					// the timer to reach 1.
					movingTarget.position = Vector3.Lerp(movingTarget.position, endPosition, Time.deltaTime / lerpDamping.Value);
					break;
				case MoveType.Curve:
					movingTarget.position = Vector3.Lerp(startingPosition, endPosition, moveCurve.curve.Evaluate(timer));
					break;
				default:
					Debug.LogError("Type not supported yet");
					break;
			}
		}
	}
}
