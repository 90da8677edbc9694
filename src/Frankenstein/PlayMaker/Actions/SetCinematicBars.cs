/*
 * Shows or hides the cinematic bars in the given color through the static CinematicBars instance,
 * then finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class SetCinematicBars : FsmStateAction
  {
    public FsmBool visible = true;
    public Color color = Color.white;

    public override void OnEnter()
    {
      base.OnEnter();
      CinematicBars.cinematicBars.SetReveal(visible.Value, color);
      Finish();
    }
  }
}
