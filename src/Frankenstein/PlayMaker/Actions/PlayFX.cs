/*
 * Plays one clip through the scene's FXManager, with a delay picked between delay.x and delay.y.
 * It can optionally stay active for the clip's length.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class PlayFX : FsmStateAction
  {
    public AudioClip clip;
    FXManager m_manager;
    public bool waitForEndOfSound;
    float fxLenght;

    public FsmFloat volume = 1f;
    public Vector2 delay = Vector2.zero;

    public override void OnEnter()
    {
      base.OnEnter();

      if(m_manager == null)
        m_manager = GameObject.FindObjectOfType<FXManager>();

      m_manager.PlayClip(clip, volume.Value, UnityEngine.Random.Range(delay.x, delay.y));
      // Any positive delay bound ends the action immediately even when waitForEndOfSound is set.
      // Only an undelayed wait counts down the clip length.
      if (!waitForEndOfSound || delay.x > 0f || delay.y > 0f)
        Finish();
      else
        fxLenght = clip.length;
    }

    public override void OnUpdate()
    {
      // For example, a 2.5 s clip keeps the action alive for about 150 updates at 60 fps.
      fxLenght -= Time.deltaTime;
      if (fxLenght > 0f)
        return;
      Finish();
    }
  }
}
