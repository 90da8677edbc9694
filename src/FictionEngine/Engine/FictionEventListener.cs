using UnityEngine;
using UnityEngine.Events;

namespace FictionEngine.Engine
{
	/// <summary>
	/// It's the user's job to avoid creating listeners that listen to the same name
	/// </summary>
	public class FictionEventListener : MonoBehaviour
	{
		public string eventName;

		public UnityEvent onEventFired;

		FictionEvents m_fictionEvents;

		void OnEnable()
		{
			if(m_fictionEvents == null)
			{
				m_fictionEvents = FictionEvents.instance;
			}

			m_fictionEvents.onEventFired += OnFireEvent;
		}

		private void OnDisable()
		{
			if(m_fictionEvents == null)
			{
				return;
			}

			FictionEvents.instance.onEventFired -= OnFireEvent;
		}

		public void OnFireEvent(string eventName)
		{
			if (eventName == this.eventName)
			{
				onEventFired.Invoke();
			}
		}
	}
}
