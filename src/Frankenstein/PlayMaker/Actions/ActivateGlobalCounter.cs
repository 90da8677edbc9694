using FictionEngine.Engine;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to allow the activator to activate some hash counters on Fiction Global Objects (to check if certaing GameCharacters shows up or not)
	/// </summary>
	public class ActivateGlobalCounter : FsmStateAction
	{
		[RequiredField]
		public FsmString counter = "Counter";
		public string operatorToUse;
		public FsmInt value;
		public FsmBool activate = true;
		private int m_counterHash;

		public override void Awake()
		{
			m_counterHash = Animator.StringToHash(counter.Value);
		}

		public override void OnEnter()
		{
			base.OnEnter();

			if (activate.Value)
			{
				FictionGlobalObjects.instance.UpdateCounter(m_counterHash, value.Value, false, operatorToUse[0]);
			}
			else
			{
				FictionGlobalObjects.instance.RemoveCounter(m_counterHash);
			}

			Finish();
		}
	}
}
