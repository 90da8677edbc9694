/*
 * Changes one emotion state value in the scene's EmotionCollection by adding, subtracting or
 * setting valueToAdd, optionally clamped. This happens once on entry, or on every update when
 * everyFrames is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class SetEmotionValue : FsmStateAction
  {
    public int hash;
    public FsmInt valueToAdd;
    public FsmBool clamp;
    public FsmFloat min, max;
    public OperationType operationType = OperationType.Add;
    EmotionCollection m_collection;
    public bool everyFrames;

    public override void OnEnter()
    {
      base.OnEnter();

      // The collection is looked up on the first entry only and reused afterwards.
      if(!m_collection)
        m_collection = GameObject.FindObjectOfType<EmotionCollection>();

      Apply();

      if(!everyFrames)
        Finish();
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
      // With Add or Remove this compounds every frame: adding 1 at 60 fps grows the value by about
      // 60 per second.
      if(everyFrames)
        Apply();
    }

    void Apply()
    {
      float val = valueToAdd.Value;
      float actualValue = m_collection.GetStateValue(hash);

      float newValue = actualValue;
      switch (operationType)
      {
        case OperationType.Add:
          newValue = actualValue + val;
          break;
        case OperationType.Remove:
          newValue = actualValue - val;
          break;
        case OperationType.Set:
          newValue = val;
          break;
        default:
          break;
      }

      // For example, current 3 and Add 5 give 8, and with clamp on and max 6 the stored value is
      // 6. Clamping also applies to Set.
      if(clamp.Value)
        newValue = Mathf.Clamp(newValue, min.Value, max.Value);

      m_collection.SetStateValue(hash, newValue);
    }

    public enum OperationType
    {
      Add, Remove, Set
    }
  }
}
