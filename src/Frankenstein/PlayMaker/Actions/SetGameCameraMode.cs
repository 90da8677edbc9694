/*
 * Switches the scene's GameCamera to a mode and, for FollowPoint and Middle, passes it the target
 * transforms. The attenuationEffect choice decides the extra work: ReachTargetInstant snaps the
 * camera onto its FollowPoint target, and OverrideAttenuation drives the camera's attenuation from
 * a curve. A curve with fewer than two keys is applied once and the action finishes; otherwise
 * OnUpdate plays the curve over time seconds before finishing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class SetGameCameraMode : FsmStateAction
  {
    public GameCamera.Mode mode;
    [ObjectType(typeof(Transform))]
    public FsmObject target;
    [ObjectType(typeof(Transform))]
    public FsmObject t1;
    [ObjectType(typeof(Transform))]
    public FsmObject t2;

    [ObjectType(typeof(AttenuationEffect))]
    public FsmEnum attenuationEffect;
    public FsmAnimationCurve attenuation;
    public FsmFloat time;
    /// <summary>
    /// Seconds elapsed on the attenuation curve, reset to zero on each entry that overrides
    /// attenuation.
    /// </summary>
    public float timer = 0;
    public FsmFloat minValue;
    public FsmFloat maxValue;
    Keyframe[] curveKeys;

    GameCamera m_cam;

    public enum AttenuationEffect
    {
      KeepActualAttenuation,
      ReachTargetInstant,
      OverrideAttenuation
    }

    public bool reachTargetInstant
    {
      get
      {
        return (AttenuationEffect)attenuationEffect.RawValue == AttenuationEffect.ReachTargetInstant;
      }
    }

    public bool overrideAttenuation
    {
      get
      {
        return (AttenuationEffect)attenuationEffect.RawValue == AttenuationEffect.OverrideAttenuation;
      }
    }

    public override void OnEnter()
    {
      base.OnEnter();

      if(m_cam == null)
        m_cam = GameObject.FindObjectOfType<GameCamera>();

      if(overrideAttenuation)
      {
        timer = 0;
        curveKeys = attenuation.curve.keys;
        // A single-key curve uses that key's value directly. Curve values are passed to
        // MathsExtentions.Remap with source range 0 to 1 and target range minValue to maxValue.
        if(curveKeys.Length == 1)
          m_cam.attenuation = MathsExtentions.Remap(curveKeys[0].value, 0, 1, minValue.Value, maxValue.Value);
        else
          m_cam.attenuation = MathsExtentions.Remap(attenuation.curve.Evaluate(0f), 0, 1, minValue.Value, maxValue.Value);
      }

      switch (mode)
      {
        case GameCamera.Mode.FollowPlayer:
          m_cam.SetMode(mode);
          break;
        case GameCamera.Mode.Fix:
          m_cam.SetMode(mode);
          break;
        case GameCamera.Mode.Immobile:
          m_cam.SetMode(mode);
          break;
        case GameCamera.Mode.FollowPoint:
          m_cam.SetMode(mode, target.Value);
          // Only FollowPoint honours ReachTargetInstant.
          if(reachTargetInstant)
            m_cam.ReachTarget();
          break;
        case GameCamera.Mode.Middle:
          m_cam.SetMode(mode, t1.Value, t2.Value);
          break;
      }

      // curveKeys is only read when overrideAttenuation is true, because the left test
      // short-circuits.
      if(!overrideAttenuation || curveKeys.Length < 2)
        Finish();
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
      timer += Time.deltaTime;
      // With time 2 and timer 1 the curve is sampled at 0.5. Once timer reaches 2, the final
      // sample is applied and the action finishes.
      m_cam.attenuation = MathsExtentions.Remap(attenuation.curve.Evaluate(timer / time.Value), 0, 1, minValue.Value, maxValue.Value); 
      if(timer >= time.Value)
        Finish();
    }
  }
}
