/*
 * Plays an AudioSource on the animated object each time the Animator enters the state. Init runs
 * its lookup once per behaviour instance. It reuses an AudioSource already on the object, or adds
 * one set up as a fully 3D source with linear rolloff, the given mixer group, volume and
 * distances, and a random clip from audioClips.
 */
using UnityEngine.Audio;
using UnityEngine;

public class TorchSound : StateMachineBehaviour
{
    public AudioClip[] audioClips;
    private AudioSource audioSource;

    public AudioMixerGroup mixerGroup;
    public float minDistance = 1f;
    public float maxDistance = 30f;
    public float volume;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        Init(animator);
        audioSource.Play();
    }

    private void Init(Animator animator)
    {
        if (audioSource != null)
            return;

        audioSource = animator.GetComponent<AudioSource>();

        // Only a newly added source gets these settings. An existing AudioSource keeps its own
        // clip and settings.
        if (audioSource == null)
        {
            audioSource = animator.gameObject.AddComponent<AudioSource>();

            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be picked.
            audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
            audioSource.outputAudioMixerGroup = mixerGroup;
            audioSource.volume = volume;
            audioSource.spatialBlend = 1f;
            audioSource.spread = 0f;
            audioSource.dopplerLevel = 1f;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.minDistance = minDistance;
            audioSource.maxDistance = maxDistance;
        }
    }
}
