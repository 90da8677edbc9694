/*
 * PlayMaker action that stops clip through AudioManager and, when fading, waits until the returned
 * source is disabled.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using UnityEngine.Audio;

    public class StopSound : FsmStateAction
    {
        public AudioClip clip;
        public FsmFloat fadeTime = 0f;
        private AudioSource source;

        public override void OnEnter()
        {
            source = AudioManager.instance.StopSound(clip, fadeTime.Value);

            // A zero fade or no source found means there is nothing to wait for, so the action
            // finishes at once.
            if (fadeTime.Value == 0 || source == null) Finish();
        }

        public override void OnUpdate()
        {
            if (!source.enabled) Finish();
        }
    }
}
