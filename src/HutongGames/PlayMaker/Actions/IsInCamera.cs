/*
 * Tests whether a GameObject's transform position lies inside a camera's viewport, widened or
 * narrowed by tolerance. It stores the result and sends trueEvent or falseEvent, either once or on
 * every update. Only the pivot point is tested, not the renderer's bounds.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions {

[ActionCategory (ActionCategory.Camera)]
[ActionTarget (typeof (Camera), "storeGameObject", false)]
  public class IsInCamera : FsmStateAction
{
  [RequiredField]
  [CheckForComponent(typeof(Renderer))]
  [Tooltip("The GameObject to test.")]
  public FsmOwnerDefault gameObject;
  [ObjectType(typeof(Camera))]
  public FsmObject camera;
  public FsmFloat tolerance;

  [Tooltip("Event to send if the GameObject is visible.")]
  public FsmEvent trueEvent;

  [Tooltip("Event to send if the GameObject is NOT visible.")]
  public FsmEvent falseEvent;

  [UIHint(UIHint.Variable)]
  [Tooltip("Store the result in a bool variable.")]
  public FsmBool storeResult;

  public bool everyFrame;
  
  public override void Reset()
  {
    gameObject = null;
    // A tolerance of 1 means the exact viewport edges.
    tolerance = 1f;
    trueEvent = null;
    falseEvent = null;
    storeResult = null;
    everyFrame = false;
  }

  public override void OnEnter()
  {
    DoIsVisible();

    if (!everyFrame)
    {
      Finish();
    }
  }

  public override void OnUpdate()
  {
    DoIsVisible();
  }

  private void DoIsVisible()
  {
    GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
    Camera c = camera.Value as Camera;

    // Viewport x and y run from 0 to 1 across the view, and z is the distance in front of the
    // camera, so z <= 0 means the point is behind it.
    Vector3 position = c.WorldToViewportPoint(go.transform.position);

    // The accepted range is 1 - tolerance to tolerance. Tolerance 1.2 accepts -0.2 to 1.2 on both
    // axes, while 0.8 shrinks it to 0.2 to 0.8.
    float minActivation = (0f - (tolerance.Value - 1));
    float maxActivation = 1 + (tolerance.Value - 1);
    bool isVisible = (position.z > 0 && position.x >= minActivation && position.x <= maxActivation && position.y >= minActivation && position.y <= maxActivation);
    storeResult.Value = isVisible;
    Fsm.Event(isVisible ? trueEvent : falseEvent);
  }
}
}
