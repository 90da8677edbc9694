/*
 * Routes animator commands by VPID to the FictionAnimator components in the scene, either at once
 * or after a delay. SetTrigger and SetBool act immediately when the delay is zero. Otherwise they
 * queue a DelayedAction stamped with its due time. Update runs every action that has come due, by
 * calling the same methods with zero delay, and removes it. The animator list is refreshed at each
 * new story.
 */
using FictionEngine.Engine.Effects;
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine {
	
	public class FictionAnimatorsManager : FictionStateObject {

		/// <summary>
		/// A queued command. Its time is the absolute Time.time when it is due, and param holds the
		/// bool for Bool actions and null for triggers.
		/// </summary>
		struct DelayedAction {

			public enum Type { Trigger, Bool }
			public DelayedAction(Type type, string VPID, float time, int id, object param) {
				this.type = type;
				this.VPID = VPID;
				this.time = time;
				this.id = id;
				this.param = param;
			}

			public Type type { get; set; }
			public string VPID { get; set; }
			public float time { get; set; }
			public int id { get; set; }
			public object param { get; set; }
		}

		FictionAnimator [] m_fictionAnimators;
		List<DelayedAction> m_actions;

		void Awake() {
			m_actions = new List<DelayedAction>();
		}

		protected override void OnNewStory (Story story) {
			base.OnNewStory (story);
			// Only active objects are found, so animators enabled later are not seen until the
			// next story.
			m_fictionAnimators = FindObjectsOfType<FictionAnimator> ();
		}
		
		public void SetTrigger(string VPID, float delay, int id) {
			FictionAnimator animator = GetAnimator (VPID);
			if (delay == 0.0f) {
				if (animator) {
					animator.SetTrigger (id);
				}
			} else {
				// Example: a delay of 2 at Time.time 10 queues an action due at 12. The animator
				// is looked up again by VPID when the action fires.
				m_actions.Add (new DelayedAction (DelayedAction.Type.Trigger
					                  , VPID, Time.time + delay, id, null));
			}
		}
		
		public void SetBool(string VPID, float delay, int id, bool value) {
			FictionAnimator animator = GetAnimator (VPID);
			if (delay == 0.0f) {
				if (animator) {
					animator.SetBool (id, value);
				}
			} else {
				m_actions.Add (new DelayedAction (DelayedAction.Type.Bool
					, VPID, Time.time + delay, id, value));
			}
		}
		
		/// <summary>
		/// Returns the first animator with a matching VPID, or null when none matches.
		/// </summary>
		FictionAnimator GetAnimator(string VPID) {
			for (int i = 0; i < m_fictionAnimators.Length; i++) {
				if (m_fictionAnimators[i].VPID == VPID) {
					return m_fictionAnimators[i];
				}
			}
			return null;
		}

		void ExecuteAction(DelayedAction action) {
			switch (action.type) {
			case DelayedAction.Type.Trigger:
				SetTrigger (action.VPID, 0.0f, action.id);
				break;
			case DelayedAction.Type.Bool:
				SetBool(action.VPID, 0.0f, action.id, (bool)action.param);
				break;
			}
		}

		void Update() {
			if (m_actions.Count == 0) {
				return;
			}
			// Iterates backwards so RemoveAt does not shift entries that have not been visited
			// yet.
			for (int i = m_actions.Count - 1; i >= 0; i--) {
				if (m_actions[i].time <= Time.time) {
					// Executing with zero delay never adds to the list, so removing index i stays
					// correct.
					ExecuteAction (m_actions [i]);
					m_actions.RemoveAt (i);
				}
			}
		}

	}
}
