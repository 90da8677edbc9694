/*
 * When run, this effect replaces the StoryManager's disruption punchlines with its serialized
 * array. The manager is looked up in the scene during Initialize, so Initialize has to run before
 * Behavior.
 */
using ProtoBuf;
using System;
using FictionEngine.Engine;
using UnityEngine;

namespace FictionEngine.Engine.Effects {
	[Serializable, ProtoContract]
	public class SetDisruptionPunchlines : Effect {

		/// <summary>
		/// Not serialized; it is found again on each Initialize.
		/// </summary>
		[NonSerialized] StoryManager m_manager;

		/// <summary>
		/// New punchlines for disruption buttons.
		/// </summary>
		[ProtoMember(1)]
		public int[] punchlines {
			get;
			set;
		}

		public override void Initialize (IStory story, int language) {
			base.Initialize (story,language);
			m_manager = UnityEngine.Object.FindObjectOfType(typeof(StoryManager)) as StoryManager;
		}

		protected override void Behavior() {
			base.Behavior ();
			m_manager.disruptionPunchlines = punchlines;
		}
	}
}
