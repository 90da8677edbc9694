/*
 * PlayMaker action that waits until source has played the fraction waitTo of its clip, or has
 * stopped; for example, 0.75 of a 4-second clip is reached at 3 seconds.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using UnityEngine.Audio;

    public class WaitForEndOfSound : FsmStateAction
    {
        public AudioSource source;
        public FsmFloat waitTo;

        public override void OnUpdate()
        {
            base.OnUpdate();

            float t = source.time / source.clip.length;

            if(t>= waitTo.Value || !source.isPlaying)
            {
                Finish();
            }
        }
    }
}
