/*
 * Wraps one Animator under a VPID so the animators manager can find it by ID and fire triggers or
 * set bools on it.
 */
using UnityEngine;

namespace FictionEngine.Engine {
	public class FictionAnimator : MonoBehaviour {

		[Tooltip("Visual Punchlines ID")]
		[SerializeField]
		string m_VPID;

		[SerializeField]
		Animator m_animator;

		public string VPID {
			get { return m_VPID; }
		}

		protected Animator animator {
			get { return m_animator; }
		}

		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset, which pre-fills
		/// the first child Animator.
		/// </summary>
		void Reset() {
			m_animator = this.GetComponentInChildren<Animator>();
		}

		public void SetTrigger(int id) {
			// Calls are ignored when no Animator is assigned.
			if (m_animator) {
				m_animator.SetTrigger(id);
			}
		}

		public void SetBool(int id, bool value) {
			if (m_animator) {
				m_animator.SetBool(id, value);
			}
		}
	}	
}
