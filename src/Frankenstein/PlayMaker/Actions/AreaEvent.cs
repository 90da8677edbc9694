using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to allow FSM's to execute events when entering or leaving an area. Super simple.
	/// </summary>
	public class AreaEvent : FsmStateAction
	{
		public AreaListener listener;
		public AreaEventType eventType = AreaEventType.OnEnterArea;
		/// <summary>
		/// The area we want to evaluate on
		/// </summary>
		public string area;
		public FsmEvent sendEvent;

		private string m_last;

		public override void Reset()
		{
			listener = Owner == null ? null : Owner.transform.GetNearestComponent<AreaListener>();
			eventType = AreaEventType.OnEnterArea;
			area = string.Empty;
			sendEvent = null;
			m_last = string.Empty;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			if (listener)
			{
				listener.onAreaChanged += OnAreaChanged;
				m_last = LayerMask.LayerToName(listener.currentLayer);
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			if (listener)
			{
				listener.onAreaChanged -= OnAreaChanged;
			}
		}

		private void OnAreaChanged(string area)
		{
			switch (eventType)
			{
				case AreaEventType.OnEnterArea:
					if (area == this.area)
					{
						Fsm.Event(sendEvent);
					}
					break;
				case AreaEventType.OnExitArea:
					if (m_last == this.area)
					{
						Fsm.Event(sendEvent);
					}
					break;
			}

			m_last = area;
		}

		public enum AreaEventType
		{
			OnEnterArea,
			OnExitArea,
		}
	}
}
