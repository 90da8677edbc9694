/*
 * PlayMaker action that calls ShowAll on the shared InteractionPanels instance and finishes
 * immediately.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    
    public class ShowAllInteractionPanels : FsmStateAction
    {
        public override void OnEnter()
        {
            base.OnEnter();

            InteractionPanels.instance.ShowAll();
            Finish();
        }
    }
}
