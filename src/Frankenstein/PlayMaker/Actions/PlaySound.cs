/*
 * Plays a clip picked at random from clips, with no repeat until every clip has played. Without
 * is3D it plays through AudioManager's global player; with is3D it plays on an AudioSource at
 * soundPosition. Awake prepares the 3D source and the working clip list, OnEnter configures and
 * starts playback, and OnUpdate counts down the clip length when the action waits for the sound to
 * end.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Audio;

namespace Frankenstein.PlayMaker.Actions 
{
  public class PlaySound : FsmStateAction
  {
    public AudioClip[] clips = new AudioClip[1];
    private List<AudioClip> tempClips;

    [RequiredField]
    public AudioMixerGroup outputGroup;

    public bool waitForEndOfSound;
    public float fadeTime;
    public bool loop;
    public bool is3D;
    public Transform soundPosition;
    public AudioSource source;
    float fxLenght;

    public FsmFloat volume = 1f;
    public Vector2 delay = Vector2.zero;
    public Vector2 range3D = new Vector2(1, 500);

    public override void Awake()
    {
      // Skipped outside play mode, so no AudioSource is added to soundPosition and no working list
      // is built then.
      if (!Application.isPlaying)
        return;

      if(is3D) {
        source = soundPosition.GetComponent<AudioSource>();
        // An existing AudioSource on soundPosition is reused as is; only a newly added one gets
        // full 3D blend and linear rolloff.
        if (source == null)
        {
          source = soundPosition.gameObject.AddComponent<AudioSource>();
          source.spatialBlend = 1f;
          source.rolloffMode = AudioRolloffMode.Linear;
        }
      }

      tempClips = new List<AudioClip>(clips);

      if (is3D && loop)
        Debug.LogWarning("You are playing a loop sound ("+clips[0]+") in 3D, when the scene is unloaded, the sound will stop brutaly, unless you stop it manually. From state '" + State.Name + "'", Fsm.OwnerObject);
    }

    public override void OnEnter()
    {
      int clipID = UnityEngine.Random.Range(0, tempClips.Count);

      float delayToPlay = UnityEngine.Random.Range(delay.x, delay.y);

      // In 3D mode the shared source is configured before PlaySoundLocal, with range3D.x and
      // range3D.y as its minimum and maximum distances.
      if(is3D) {
        source.outputAudioMixerGroup = outputGroup;
        source.clip = tempClips[clipID];
        source.loop = loop;
        source.minDistance = range3D.x;
        source.maxDistance = range3D.y;

        AudioManager.instance.PlaySoundLocal(source, tempClips[clipID], outputGroup, loop, fadeTime, delayToPlay, volume.Value);
      } else {
        // In 2D mode the source field is replaced by whatever the manager returns, so it always
        // refers to the latest global player.
        source = AudioManager.instance.PlaySoundGlobal(tempClips[clipID], outputGroup, loop, fadeTime, delayToPlay, volume.Value);
      }
      source.volume = volume.Value;

      if (waitForEndOfSound)
        fxLenght = tempClips[clipID].length;

      // Removing the played clip keeps it out until every other clip has played, and the list is
      // rebuilt once it is empty.
      tempClips.RemoveAt(clipID);
      if (tempClips.Count == 0)
        tempClips = new List<AudioClip>(clips);

      // As in the FX actions, a positive delay bound finishes immediately, and only an undelayed
      // wait keeps the action alive for the clip length.
      if (!waitForEndOfSound || delay.x > 0f || delay.y > 0f)
        Finish();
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
