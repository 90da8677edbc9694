/*
 * PlayMaker action that hands the given AudioSource to AudioManager.SetSoundToGlobal and finishes
 * in the same frame.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    public class SetSoundToGlobal : FsmStateAction
    {
        public AudioSource source;

        public override void OnEnter()
        {
            base.OnEnter();
            AudioManager.instance.SetSoundToGlobal(source);
            Finish();
        }
    }
}
