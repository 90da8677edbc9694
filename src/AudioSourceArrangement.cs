/*
 * Starts a set of scene AudioSources through the AudioManager at Start, or stops them so they wait
 * for an explicit LaunchSources call.
 */
using UnityEngine;

public class AudioSourceArrangement : MonoBehaviour
{
    public AudioSource[] sources;

    public bool launchAtStart;
    public float delay;
    public float fadeTime;

    // Use this for initialization
    void Start()
    {
        if (launchAtStart)
        {
            LaunchSources();
        }
        else
        {
            for (int i = 0; i < sources.Length; i++)
            {
                sources[i].Stop();
            }
        }

    }

    public void LaunchSources()
    {
        for (int i = 0; i < sources.Length; i++)
        {
            // Each source keeps its own clip, group, loop and volume; only delay and fadeTime are
            // shared by all of them.
            AudioManager.instance.PlaySoundLocal(sources[i], sources[i].clip, sources[i].outputAudioMixerGroup, sources[i].loop, fadeTime, delay, sources[i].volume);
        }
    }
}
