/*
 * Toggles or sets a boolean state and reports it twice: onExecute gets the value, then onOn or
 * onOff fires.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Helper.Utilities
{
	public class OnOffEvent : MonoBehaviour
	{
		[System.Serializable]
		public class BoolEvent : UnityEvent <bool> { }

		public bool on = true;
		public BoolEvent onExecute;
		public UnityEvent onOn;
		public UnityEvent onOff;

		public void Execute()
		{
			// With the default true, the first toggle reports false.
			on = !on;
			Execute(on);
		}

		public void Execute(bool on)
		{
			this.on = on;
			onExecute.Invoke(on);

			if(on)
				onOn.Invoke();
			else
				onOff.Invoke();
		}
	}
}
