/*
 * Plays one track while an object moves forward along a path and another while it moves back,
 * fading between them. Each frame, the path's progress change sets a moving state, the state sets
 * target fade levels, and the fades step toward them at lerpSpeed per second. A source whose fade
 * reaches zero is paused. A source that starts fading in resumes at a time mapped from the path's
 * progress.
 */
using UnityEngine;

public class MusicVoyage : MonoBehaviour
{
    public FadingType fadingType;
    public enum FadingType { Pitch, Volume, PitchAndVolume }

    public PathAnimationController path;
    public AudioSource sourceForward;
    public AudioSource sourceBackward;

    [Header("musics length")]
    public bool normalised;
    public float lerpSpeed = 1;
    public float stopingDistance = 0.05f;
    /// <summary>
    /// Maps path progress 0..1 to a playback start time; the backward track uses 1 - progress, so
    /// it runs the other way along the path.
    /// </summary>
    public Vector2 forwardInterval = new Vector2(0, 1);
    public Vector2 backwardInterval = new Vector2(0, 1);
    [Range(0, 1)] public float maxVolume = 1;
    float forwardFadeValue = 0;
    float backwardFadeValue = 0;
    public movingState state;

    public enum movingState { Standing, Forward, Backward }

    void Update()
    {
        SetMovingState();
        Music();

    }

    void SetMovingState()
    {
        // Progress change per second, scaled by 100; for example, a deltaProgress of 0.001 over
        // 0.02 s gives 5, above the default 0.05, so the state is Forward.
        float distance = path.deltaProgress * 100 / Time.deltaTime;//calcul de l'avancée de l'objet

        if (distance > stopingDistance)
        {
            state = movingState.Forward;
        }
        else if (distance < -stopingDistance)
        {
            state = movingState.Backward;
        }
        else
        {
            state = movingState.Standing;
        }
    }

    void Music()
    {
        float expectedForwardValue = 0;
        float expectedBackwardValue = 0;

        // Each fade moves by at most lerpSpeed per second; with lerpSpeed 1, going from silence to
        // a maxVolume of 1 takes one second.
        float lastFrameShift = Time.deltaTime * lerpSpeed;

        switch (state)
        {
            case movingState.Standing:
                expectedForwardValue = 0;
                expectedBackwardValue = 0;
                break;
            case movingState.Forward:
                expectedForwardValue = maxVolume;
                expectedBackwardValue = 0;
                break;
            case movingState.Backward:
                expectedForwardValue = 0;
                expectedBackwardValue = maxVolume;
                break;
            default:
                break;
        }
        forwardFadeValue = Mathf.MoveTowards(forwardFadeValue, expectedForwardValue, lastFrameShift);
        backwardFadeValue = Mathf.MoveTowards(backwardFadeValue, expectedBackwardValue, lastFrameShift);

        switch (fadingType)
        {
            case FadingType.Pitch:
                // Pitch mode holds both sources at maxVolume and fades their pitch; only Volume
                // mode resets pitch to 1.
                sourceForward.volume = maxVolume;
                sourceBackward.volume = maxVolume;
                sourceForward.pitch = forwardFadeValue;
                sourceBackward.pitch = backwardFadeValue;
                break;
            case FadingType.Volume:
                sourceForward.volume = forwardFadeValue;
                sourceBackward.volume = backwardFadeValue;
                sourceForward.pitch = 1;
                sourceBackward.pitch = 1;
                break;
            case FadingType.PitchAndVolume:
                sourceForward.volume = forwardFadeValue;
                sourceBackward.volume = backwardFadeValue;
                sourceForward.pitch = forwardFadeValue;
                sourceBackward.pitch = backwardFadeValue;
                break;
            default:
                break;
        }

        CheckPlayingStatus(sourceForward, forwardInterval, path.m_progress, forwardFadeValue);
        CheckPlayingStatus(sourceBackward, backwardInterval, 1- path.m_progress, backwardFadeValue);

    }

    private void CheckPlayingStatus(AudioSource source, Vector2 interval, float progress, float fade)
    {
        // MoveTowards lands exactly on the target, so a fade that has reached 0 drops below
        // Epsilon and pauses the source.
        if (source.isPlaying && fade < Mathf.Epsilon)
        {
            source.Pause();
        }
        else if (!source.isPlaying && fade > Mathf.Epsilon)
        {
            // Example: interval (0, 1), normalised, progress 0.25 and a 120 s clip give a start at
            // 30 s. Seeking only when not already playing avoids jumping every frame.
            float time = Mathf.Lerp(interval.x, interval.y, progress);
            if (normalised)
            {
                time *= source.clip.length;
            }
            source.time = time;
            source.Play();
        }
    }

    public void EndSequence()
    {
        // Jumps straight to full forward volume, applies it once, and disables the component so
        // Update stops changing the music.
        state = movingState.Forward;
        forwardFadeValue = maxVolume;
        backwardFadeValue = 0;
        Music();
        enabled = false;
    }
}
