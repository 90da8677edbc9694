/*
 * A single scene-wide relay: FireEvent passes an event name to every subscriber of onEventFired.
 * The instance property creates the object on first use if none exists.
 */
using System;
using UnityEngine;

namespace FictionEngine.Engine
{
	public class FictionEvents : MonoBehaviour
	{
		static FictionEvents m_instance;

		public static FictionEvents instance
		{
			get
			{
				if(m_instance == null)
				{
					m_instance = new GameObject("Fiction Events").AddComponent<FictionEvents>();
				}
				return m_instance;
			}
		}

		private void Awake()
		{
			if(m_instance == null)
			{
				m_instance = this;
			}
			else
			{
				// The first instance to wake keeps the slot, and later duplicates destroy their
				// whole GameObject at once.
				DestroyImmediate(this.gameObject);
				return;
			}
		}

		public Action<string> onEventFired;

		public void FireEvent(string eventName)
		{
			onEventFired?.Invoke(eventName);
		}
	}
}
