/*
 * PlayMaker action that stops one mixer group when outputGroup is set, or else all sounds with
 * fadeTime, and finishes without waiting for any fade.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using UnityEngine.Audio;

    public class StopAllSound : FsmStateAction
    {
        public float fadeTime;
        public AudioMixerGroup outputGroup;

        public override void OnEnter()
        {
            if (outputGroup != null) AudioManager.instance.StopGroup(outputGroup);
            else AudioManager.instance.StopAllSounds(fadeTime);
            Finish();
        }
    }
}
