/*
 * Starts every clip at once through AudioManager's global player, routing clips[c] to
 * outputGroups[c], so outputGroups needs at least as many entries as clips. Each clip gets its own
 * random delay between delay.x and delay.y. When waiting with no delay, the remaining time is the
 * longest clip length: clips of 1.5 s and 3 s keep the action running about 3 s.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Audio;

namespace Frankenstein.PlayMaker.Actions 
{
  public class PlaySounds : FsmStateAction
  {
    public AudioClip[] clips = new AudioClip[1];

    [RequiredField]
    public AudioMixerGroup[] outputGroups;

    public bool waitForEndOfSound;
    public float fadeTime;
    public bool loop;
    AudioSource source;
    float fxLenght;

    public float volume = 1f;
    public Vector2 delay = Vector2.zero;

    public override void Awake()
    {
      if (!Application.isPlaying)
        return;
    }

    public override void OnEnter()
    {
      for (int c = 0; c < clips.Length; c++)
      {
          PlayClip(clips[c], outputGroups[c]);
      }
    }

    void PlayClip(AudioClip audioClip, AudioMixerGroup outputGroup)
    {
      float delayToPlay = UnityEngine.Random.Range(delay.x, delay.y);

      source = AudioManager.instance.PlaySoundGlobal(audioClip, outputGroup, loop, fadeTime, delayToPlay, volume);
      source.volume = volume;

      if (waitForEndOfSound)
        fxLenght = Mathf.Max(audioClip.length, fxLenght);

      // Finish is decided per clip from the same flags, so with no wait or any delay the first
      // clip already ends the action.
      if (!waitForEndOfSound || delay.x > 0f || delay.y > 0f)
        Finish();
      else
        fxLenght = Mathf.Max(audioClip.length, fxLenght);
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
      fxLenght -= Time.deltaTime;
      if (fxLenght > 0f)
        return;
      Finish();
    }
  }
}
