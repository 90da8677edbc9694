/*
 * Plays a sound clip through the scene's FXManager at the chosen volume.
 */
using UnityEngine;

public class FXReaction : DelayedReaction
{
    public AudioClip clip;
    [Range(0, 1)]
    public float volume = 1;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // The manager is looked up on every reaction and is not cached.
        FXManager fxManager = FindObjectOfType<FXManager>();

        fxManager.PlayClip(clip, volume);
    }
}
