using UnityEngine;
using UnityEngine.Events;

namespace Helper.Utilities
{
	public class EscapeButton : MonoBehaviour
	{
		public UnityEvent onClick;

		private void Update()
		{
			if(Input.GetKeyUp(KeyCode.Escape))
				onClick.Invoke();
		}
	}
}
