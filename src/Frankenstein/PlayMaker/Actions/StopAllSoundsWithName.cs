/*
 * PlayMaker action that asks AudioManager to stop the sources playing clip, then waits for them to
 * stop.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using UnityEngine.Audio;
    using System.Collections.Generic;

    public class StopAllSoundsWithName : FsmStateAction
    {
        public AudioClip clip;
        public FsmFloat fadeTime = 0f;
        private List<AudioSource> sources;

        public override void OnEnter()
        {
            sources = AudioManager.instance.StopAllSoundsWithName(clip, fadeTime.Value);

            // With no fade or no matching sources there is nothing to wait for; otherwise OnUpdate
            // keeps the action running.
            if (fadeTime.Value == 0 || sources.Count==0) Finish();
        }

        public override void OnUpdate()
        {
            bool isPlaying = false;

            // A returned source that is still enabled counts as playing, so the action finishes
            // once all of them are disabled.
            foreach (AudioSource item in sources)
            {
                if (item.enabled)
                {
                    isPlaying = true;
                }
            }

            if (!isPlaying) Finish(); 
        }
    }
}
