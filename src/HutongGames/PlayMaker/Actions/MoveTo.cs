/*
 * Snaps an object to a target GameObject's position, or to targetPosVec when no target object is
 * set. It can also copy the target's rotation, and runs once or on every update.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions {

	[ActionCategory(ActionCategory.Transform)]
	[Tooltip("Move a gameobjet to a position. the translation is instant")]
	public class MoveTo : FsmStateAction {

		[RequiredField]
		[Tooltip("The game object to translate.")]
		public FsmOwnerDefault ObjectToMove;

		[Tooltip("Where to move the object.")]
		public FsmGameObject targetPos;

		[Tooltip("Where to move the object.")]
		public FsmVector3 targetPosVec;

		public SPACE space;

		public bool copyRotation;

		public bool everyFrame;

		public override void Reset() {
			ObjectToMove = null;
			targetPos = null;
			targetPosVec = null;
		}

		public override void OnEnter() {
			moveTo();

			if (!everyFrame) Finish();
		}

		void moveTo() {
			var go = Fsm.GetOwnerDefaultTarget(ObjectToMove);
      // A missing object leaves nothing to move; OnEnter still finishes unless everyFrame is set.
      if (go == null) return;

			Vector3 posToReach = targetPosVec.Value;
      Quaternion rotToSet = go.transform.rotation;

      // The target object wins over the vector. copyRotation only applies with a target object;
      // otherwise the object's own rotation is written back unchanged.
      if (targetPos.Value != null) 
      {
        posToReach = targetPos.Value.transform.position;
        if (copyRotation) rotToSet = targetPos.Value.transform.rotation;
      }

			switch(space) {
			case SPACE.World:
					go.transform.position = posToReach;
          go.transform.rotation = rotToSet;
				break;
			case SPACE.Local:
					// In Local space only the vector is applied as localPosition, while a target
					// object's position is still used in world space. Rotation is set in world
					// space in both modes.
					if (targetPos.Value != null) go.transform.position = posToReach;
					else go.transform.localPosition = posToReach;
          go.transform.rotation = rotToSet;
				break;
			default:
					go.transform.position = posToReach;
          go.transform.rotation = rotToSet;
				break;
			}
		}

		public override void OnUpdate() {
			moveTo();
		}

		public enum SPACE {
			World,
			Local,
		}
	}
}
