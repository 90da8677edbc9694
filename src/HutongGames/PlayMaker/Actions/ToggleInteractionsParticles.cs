/*
 * PlayMaker action that shows or hides the interaction particle of every registered Interactable.
 * Awake, in play mode only, finds an InteractableReferences in the scene or creates and fills one.
 * OnEnter then passes activate's value to DisableInteractionParticle and shows or hides each
 * particle to match.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class ToggleInteractionsParticles : FsmStateAction
    {
        #region Public Variables
        public FsmBool activate;
        
        #endregion

        #region Private and Hidden Vars
        InteractableReferences references;
		#endregion

		#region Methods
		public override void Awake()
		{
			base.Awake();

			if (!Application.isPlaying) return;

			references = GameObject.FindObjectOfType<InteractableReferences>();

			if(references == null)
			{
				// A newly created holder is filled by Init; an existing one is used with whatever
				// list it already holds.
				references = new GameObject("InteractableRefs").AddComponent<InteractableReferences>();
				references.Init();
			}
		}
        public override void OnEnter()
        {
            base.OnEnter();

            if (activate.Value)
            {
                for (int i = 0; i < references.interactables.Length; i++)
                {
                    references.interactables[i].DisableInteractionParticle(true);
                    references.interactables[i].ShowInteractionParticle();
                }

                Debug.Log("Activate Particles");
            }
            else
            {
                for (int i = 0; i < references.interactables.Length; i++)
                {
                    references.interactables[i].DisableInteractionParticle(false);
                    references.interactables[i].HideInteractionParticle();
                }

                Debug.Log("Disable Particles");
            }

            Finish();
        }

		#endregion
	}
}
