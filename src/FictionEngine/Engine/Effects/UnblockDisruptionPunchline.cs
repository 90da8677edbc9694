/*
 * Adds a disruption button once the current punchline finishes. Behavior subscribes to the
 * delayer's ending event, and the handler builds the text and gives it, with the tag, to the
 * buttons manager. The handler then unsubscribes itself.
 */
using ProtoBuf;
using System;
using UnityEngine;
using FictionEngine.Engine;

namespace FictionEngine.Engine.Effects {
	[Serializable, ProtoContract]
	public class UnblockDisruptionPunchline : Effect {
		[NonSerialized] FictionButtonsManager m_manager;
		[NonSerialized] FictionDelayer m_delayer;
		
		/// <summary>
		/// Whether the text has dynamic parts to substitute.
		/// </summary>
		[ProtoMember(1)]
		public bool hasDynamicText {
			get;
			set;
		}

		[ProtoMember(2)]
		string m_text;

		[ProtoMember(3)]
		public int hashedTag {
			set;
			get;
		}

		/// <summary>
		/// Either lookup may return null. Behavior checks the delayer, and the handler checks the
		/// manager.
		/// </summary>
		public override void Initialize (IStory story, int language) {
			base.Initialize (story,language);
			m_manager = UnityEngine.Object.FindObjectOfType(typeof(FictionButtonsManager)) as FictionButtonsManager;
			m_delayer = UnityEngine.Object.FindObjectOfType(typeof(FictionDelayer)) as FictionDelayer;
		}

		protected override void Behavior () {
			base.Behavior ();
			if (m_delayer != null) {
				m_delayer.onCurrentPunchlineEnding += AddDisruptionPunchline;
			}
		}

		void AddDisruptionPunchline() {
			if (m_manager != null) {
				// Dynamic parts are substituted when the punchline ends, not when the effect runs.
				string str_punchline = hasDynamicText ? FictionRegex.Substitute (m_text) : m_text;
				m_manager.AddDisruptionButton (str_punchline,this.hashedTag);
			}
			// It unsubscribes even when no manager was found, so the handler does not stay
			// attached.
			m_delayer.onCurrentPunchlineEnding -= AddDisruptionPunchline;
		}
	}
}
