/*
 * Jumps the Animator's current base-layer state to playbackTime, once or on every update. It
 * finishes early when the target or its Animator is missing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions {

[ActionCategory(ActionCategory.Animator)]
  public class SetAnimatorTime : FsmStateAction
{
  [RequiredField]
  [CheckForComponent(typeof(Animator))]
  [Tooltip("The Target. An Animator component is required")]
  public FsmOwnerDefault gameObject;

  [Tooltip("The playBack time")]
  public FsmFloat playbackTime;

  [Tooltip("Repeat every frame. Useful for changing over time.")]
  public bool everyFrame;

  private Animator _animator;

  public override void Reset()
  {
    gameObject = null;
    playbackTime = null;
    everyFrame = false;
  }

  public override void OnEnter()
  {
    var go = Fsm.GetOwnerDefaultTarget(gameObject);
    if (go == null)
    {
      Finish();
      return;
    }

    // The Animator is cached on entry and reused by every later DoTime call.
    _animator = go.GetComponent<Animator>();

    if (_animator == null)
    {
      Finish();
      return;
    }

    DoTime();

    if (!everyFrame)
      Finish();
  }

  public override void OnUpdate()
  {
    DoTime();
  }

  void DoTime()
  {
    if (_animator == null)
      return;

    // An inactive GameObject is skipped, leaving its Animator untouched for that frame.
    if (_animator.gameObject.activeSelf)
    {
      // Play restarts the current state at a normalized time, so 0.5 is halfway through and 1 is
      // the end. With everyFrame set, the state is held at that point every frame.
      _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, playbackTime.Value);
    }
  }
}
}
