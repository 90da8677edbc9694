/*
 * Menu action that reloads the active scene by passing its name to ApplicationManager.LoadScene.
 */
using Helper.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Helper.UI
{
	public class ReloadCurrentSceneAction : MenuAction 
	{
        public override void Execute() 
		{
			base.Execute();
			ApplicationManager.instance.LoadScene(SceneManager.GetActiveScene().name);
        }

        
	}
}
