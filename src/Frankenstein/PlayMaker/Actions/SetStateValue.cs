/*
 * PlayMaker action that, on entry, passes hash and valueToAdd to UpdateStateValue on a
 * StateCollection and finishes.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    public class SetStateValue : FsmStateAction
    {
        public StateCollection collection;
        public int hash;
        public FsmInt valueToAdd;

        public override void Reset()
        {
            // Reset fills collection from the owner's transform when there is an owner, and sets
            // it to null otherwise.
            collection = Owner == null ? null : Owner.transform.GetNearestComponent<StateCollection>();
            valueToAdd = 0;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Apply();
            Finish();
        }

        void Apply()
        {
            collection.UpdateStateValue(hash, valueToAdd.Value);
        }
    }
}
