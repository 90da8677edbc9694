using System.Linq;
using FictionEngine.Engine;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to allow the activator to activate some hash tags on a Fiction Global Objects (to check if certaing GameCharacters shows up or not)
	/// </summary>
	public class ActivateGlobalTags : FsmStateAction
	{
		public FsmString[] tags = new FsmString[1];
		public FsmBool activate = true;
		private int[] m_hashedTags;

		public override void Awake()
		{
			m_hashedTags = tags.Select(x => Animator.StringToHash(x.Value)).ToArray();
		}

		public override void OnEnter()
		{
			base.OnEnter();
			if (activate.Value)
			{
				FictionGlobalObjects.instance.AddTags(m_hashedTags);
			}
			else
			{
				FictionGlobalObjects.instance.RemoveTags(m_hashedTags);
			}
			Finish();
		}
	}
}
