/*
 * Asks the scene's EmotionCollection to animate one emotion state by valueToAdd over duration. The
 * action stays running until that animation's callback sends finishEvent and finishes it.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Events;

namespace Frankenstein.PlayMaker.Actions 
{
  public class LaunchEmotionAnimation : FsmStateAction
  {
    public FsmString emotion;
    public FsmInt valueToAdd;
    public FsmFloat duration;
    public FsmEvent finishEvent;
    int m_emotionHash;

    public override void Awake()
    {
      base.Awake();
      // The hash is taken once here, so changing emotion after Awake has no effect on which state
      // is animated.
      m_emotionHash = Animator.StringToHash(emotion.Value);
    }

    public override void OnEnter()
    {
      base.OnEnter();
      var emotionCollection = GameObject.FindObjectOfType<EmotionCollection>();
      emotionCollection.AnimateState(m_emotionHash, valueToAdd.Value, duration.Value, () => {
                    Fsm.Event(finishEvent);
                    Finish();
                    return;
                });
    }
  }
}
