/*
 * PlayMaker action that writes mask as a NavMeshAgent's area mask, where bit i allows area i, so 1
 * allows only area 0, then finishes.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine.AI;

    public class SetNavmeshMask : FsmStateAction
    {
        [ObjectType(typeof(NavMeshAgent))]
        public FsmObject navmeshAgent;

        public int mask;

        public override void OnEnter()
        {
            base.OnEnter();

            (navmeshAgent.Value as NavMeshAgent).areaMask = mask;

            Finish();
        }
    }
}
