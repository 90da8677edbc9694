/*
 * Plays one-shot effect clips on two serialized sources, preferring the second one whenever it is
 * idle, with an optional delay handled by a coroutine.
 */
using UnityEngine;
using System.Collections;


public class FXManager : MonoBehaviour
{
    [System.Serializable]
    public class CustomAudioSource
    {
        public AudioSource source;

        [HideInInspector] public AudioClip lastClipPlayed;

        public bool isPlaying { get { return source.isPlaying; } }


        public void PlayOneShot(AudioClip clip, float volume)
        {
            source.PlayOneShot(clip, volume);

            lastClipPlayed = clip;

        }
    }

    [SerializeField] private CustomAudioSource source1;
    [SerializeField] private CustomAudioSource source2;
    public CustomAudioSource PlayClip(AudioClip clip)
    {
        return PlayClip(clip, 1);
    }

    public void PlayClip(AudioClip clip, float volume, float delay)
    {
        // A delay of exactly zero plays at once; any other value goes through WaitToPlayFX, which
        // then calls the same two-argument PlayClip.
        if (delay == 0)
        {
            PlayClip(clip, volume);
        }
        else
        {
            StartCoroutine(WaitToPlayFX(clip, volume, delay));
        }


    }

    public IEnumerator WaitToPlayFX(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayClip(clip, volume);

    }

    public CustomAudioSource PlayClip(AudioClip clip, float volume)
    {
        if (source1.isPlaying && source2.isPlaying)
        {
            Debug.Log("Erase sound, maybe need to add more sound sources.");
        }

        // Chooses source2 when it is idle, otherwise source1; when both are busy, source1 still
        // gets the new clip after the log above, and lastClipPlayed is updated on whichever source
        // was chosen.
        var selectedSource = !source2.isPlaying ? source2 : source1;
        selectedSource.PlayOneShot(clip, volume);
        return selectedSource;

    }
}
