/*
 * Invokes onClick on the frame the Escape key is released.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Helper.Utilities
{
	public class EscapeButton : MonoBehaviour
	{
		public UnityEvent onClick;

		private void Update()
		{
			if(UnityEngine.Input.GetKeyUp(KeyCode.Escape))
				onClick.Invoke();
		}
	}
}
