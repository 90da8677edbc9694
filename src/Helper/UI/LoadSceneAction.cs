/*
 * Menu action that loads the scene named by the serialized m_name through ApplicationManager.
 */
using Helper.Utilities;
using UnityEngine;

namespace Helper.UI
{
	public class LoadSceneAction : MenuAction 
	{

		[SerializeField]
		private string m_name;

        public override void Execute() {
			base.Execute();
			ApplicationManager.instance.LoadScene(m_name);
		}

        
	}
}
