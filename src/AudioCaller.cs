/*
 * Forwards clips or scene AudioSources to the AudioManager singleton, routing each through the
 * mixer group set in outputGroup.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioCaller : MonoBehaviour
{
    public AudioMixerGroup outputGroup;
    public void PlaySoundGlobal(AudioClip clip)
    {
        AudioManager.instance.PlaySoundGlobal(clip, outputGroup);
    }
    public void PlaySourceLocal(AudioSource source)
    {
        AudioManager.instance.PlaySoundLocal(source, source.clip, outputGroup, source.loop,0,0,source.volume);
    }
}
