/*
 * Menu action that, when executed, activates the panel named panelName through the PanelsManager
 * found among its parents.
 */
using UnityEngine;

namespace Helper.UI
{
	public class ActivatePanelAction : MenuAction
	{

		public string panelName;
		private PanelsManager m_manager;

		private void Awake() {
			m_manager = GetComponentInParent<PanelsManager>();
		}

		public override void Execute() {
			base.Execute();
			if(m_manager != null) {
				m_manager.ActivatePanel(panelName);
			}
		}
	}
}
