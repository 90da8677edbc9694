/*
 * PlayMaker action that writes the static TextDisplayer.speedMultiplicator, a single shared
 * setting that keeps its value after the state exits.
 */
namespace Frankenstein.PlayMaker.Actions
{
	using HutongGames.PlayMaker;
	using UnityEngine;
	using FictionEngine.Engine;

	public class SetSpeedTextMultiplicator : FsmStateAction
    {
		public FsmFloat multiplicatorValue = 1;
		public override void OnEnter()
		{
			base.OnEnter();

			TextDisplayer.speedMultiplicator = multiplicatorValue.Value;

			Finish();
		}
	}
}
