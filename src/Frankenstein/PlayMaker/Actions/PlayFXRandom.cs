/*
 * Plays a random clip from clips through FXManager without repeats. Each pick is removed from a
 * working list that is refilled from clips once it is empty, so every clip plays once per round.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class PlayFXRandom : FsmStateAction
  {
    public AudioClip[] clips;
    private List<AudioClip> tempClips;
    FXManager m_manager;
    public bool waitForEndOfSound;
    float fxLenght;

    public FsmFloat volume = 1f;
    public Vector2 delay = Vector2.zero;

    public override void Awake()
    {
      // The working copy is built once here, so later edits to clips only show after the next
      // refill.
      tempClips = new List<AudioClip>(clips);
    }

    public override void OnEnter()
    {
      base.OnEnter();

      if(m_manager == null)
        m_manager = GameObject.FindObjectOfType<FXManager>();

      int clipID = UnityEngine.Random.Range(0, tempClips.Count);
      m_manager.PlayClip(tempClips[clipID], volume.Value, UnityEngine.Random.Range(delay.x, delay.y));
      if (waitForEndOfSound)
        fxLenght = tempClips[clipID].length;

      // With clips A, B and C, picking B leaves A and C. After all three have played the list is
      // rebuilt, so the last clip of one round can also open the next.
      tempClips.RemoveAt(clipID);
      if (tempClips.Count == 0)
        tempClips = new List<AudioClip>(clips);

      if (!waitForEndOfSound || delay.x > 0f || delay.y > 0f)
        Finish();
    }

    public override void OnUpdate()
    {
      fxLenght -= Time.deltaTime;
      if (fxLenght > 0f)
        return;
      Finish();
    }
  }
}
