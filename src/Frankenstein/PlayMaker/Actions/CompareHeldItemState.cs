using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions
{
/// <summary>
/// Special Frankenstein action to allow the FSM's on Items to compare if the player holds (or not) the item with the state they expect
/// </summary>
    public class CompareHeldItemState : FsmStateAction
    {
        /// <summary>
	    /// The Hash of the item
	    /// </summary>
        public FsmString compareTo;
        
        /// <summary>
        /// The Hash of the item, usting Animator.StringToHash(compareTo.Value);
        /// </summary>
        private int hash;

        /// <summary>
        /// Event if both Hash are equal
        /// </summary>
        public FsmEvent isTrue;

        /// <summary>
        /// Event if the Hash are different
        /// </summary>
        public FsmEvent isFalse;

        /// <summary>
        /// The inventory method were we obtain the player Item
        /// </summary>
	    private Inventory inventory;

	    /// <summary>
	    /// Called when the PlayMaker FSM component wakes up in this current state
	    /// </summary>
        public override void Awake()
        {
            base.Awake();
            inventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
            hash = Animator.StringToHash(compareTo.Value);
        }

	    /// <summary>
	    /// On entering this current state of the FSM, checks if player has items, compares its Hash with the saved one and sends the proper event
	    /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            var item = inventory.GetItem(); 
            if (item != null && item.currentState.hash == hash)
            {
                Fsm.Event(isTrue);
            }
            else
            {
                Fsm.Event(isFalse);
            }

            Finish();
        }
    }
}
