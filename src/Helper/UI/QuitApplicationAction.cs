/*
 * Menu action that quits the application through Application.Quit when executed.
 */
using UnityEngine;

namespace Helper.UI
{
	public class QuitApplicationAction : MenuAction 
	{
        public override void Execute() {
			base.Execute();
			Application.Quit();
		}
	}
}
