/*
 * PlayMaker action that moves a character, the current player by default, to a target transform's
 * position and optionally its rotation. Awake resolves the character and caches its NavMeshAgent
 * and Animator. OnEnter snaps the destination to the navmesh, passes it to the agent, and rewrites
 * the transform while the object is inactive.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.AI;

namespace Frankenstein.PlayMaker.Actions
{
	public class TeleportActor : FsmStateAction
    {
        //In most cases it will be to move the player
        [ObjectType(typeof(CharacterMotor))]
		public FsmObject targetToMove;
        //There, you will find the destination
        [ObjectType(typeof(Transform))]
		public FsmObject targetPosition;
		CharacterMotor target;
		NavMeshAgent targetAgent;
		Animator targetAnimator;
		public bool teleportPlayer = true;
        public bool copyRotation = true;

        public override void Awake()
        {
            base.Awake();
			if (teleportPlayer) target = PlayerController.currentPlayer.motor;
			else target = targetToMove.Value as CharacterMotor;
            
            targetAgent = target.GetComponent<NavMeshAgent>();
            targetAnimator = target.GetComponent<Animator>();
        }
        public override void OnEnter()
		{
            base.OnEnter();

			bool agentEnabled = targetAgent.enabled;
			bool animatorEnabled = targetAnimator.enabled;

            Vector3 destination = ((Transform)targetPosition.Value).position;

            // The search reaches 5 units, so a point 2 units above the navmesh moves onto it,
            // while a point farther away is used unchanged.
            if (agentEnabled && NavMesh.SamplePosition(destination, out NavMeshHit hit, 5, NavMesh.AllAreas)) destination = hit.position;

            target.gameObject.SetActive(true);
            
            targetAgent.enabled = true;
            targetAgent.SetDestination(destination);
            // The agent is enabled only long enough to take the destination, then returned to its
            // earlier state.
            targetAgent.enabled = agentEnabled;

            target.gameObject.SetActive(false);

            target.transform.position = destination;

            if (copyRotation)
            target.transform.rotation = ((Transform)targetPosition.Value).rotation;

            target.gameObject.SetActive(true);
            

            Finish();
        }
}
}
