using FictionEngine.Engine;
using HutongGames.PlayMaker;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to allow the activator to activate "waitings for clics" in between FictionWatcher lines
	/// </summary>
	public class ActivateWaitForClickDelayerMode : FsmStateAction
	{
		public FsmBool activate = true;
		private CharactersFictionDelayer m_delayer;

		public override void OnEnter()
		{
			base.OnEnter();

			if (!m_delayer)
			{
				m_delayer = UnityEngine.Object.FindObjectOfType<CharactersFictionDelayer>();
			}

			if (m_delayer)
			{
				m_delayer.waitForClick = activate.Value;
			}

			Finish();
		}
	}
}
