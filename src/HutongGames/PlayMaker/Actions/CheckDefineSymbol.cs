using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[ActionTarget(typeof(PlayMakerFSM), "eventTarget")]
	[ActionTarget(typeof(GameObject), "eventTarget")]
	[Tooltip("Sends an Event if the define symbol is true. To add more define symbol option, you have to edit the code (sorry)")]
	public class CheckDefineSymbol : FsmStateAction
	{
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[RequiredField]
		[Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		public FsmEvent sendEvent;

		public enum DefineSymbolEnum
		{
			UNITY_EDITOR,
			DEBUG,
			UNITY_ANDROID,
			UNITY_IOS,
			UNITY_STANDALONE_WIN,
			UNITY_STANDALONE_OSX,
			UNITY_STANDALONE_LINUX,
			UNITY_WEBGL,
			IsPC,
			IsMobile,
			DEMO,
			STEAM,
			UNITY_SWITCH,
		}

		[ObjectType(typeof(DefineSymbolEnum))]
		public FsmEnum DefineSymbol;

		public override void Reset()
		{
			eventTarget = null;
			sendEvent = null;
			DefineSymbol = null;
		}

		public override void OnEnter()
		{
			switch ((DefineSymbolEnum)DefineSymbol.RawValue)
			{
				case DefineSymbolEnum.UNITY_EDITOR:
    #if UNITY_EDITOR
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.DEBUG:
	#if DEBUG
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_ANDROID:
	#if UNITY_ANDROID
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_IOS:
	#if UNITY_IOS
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_STANDALONE_WIN:
	#if UNITY_STANDALONE_WIN
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_STANDALONE_OSX:
	#if UNITY_STANDALONE_OSX
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_STANDALONE_LINUX:
	#if UNITY_STANDALONE_LINUX
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.IsPC:
	#if UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX || UNITY_STANDALONE_LINUX
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.IsMobile:
	#if UNITY_IOS || UNITY_ANDROID
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_WEBGL:
	#if UNITY_WEBGL
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.DEMO:
	#if DEMO
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.STEAM:
	#if STEAM
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
				case DefineSymbolEnum.UNITY_SWITCH:
	#if UNITY_SWITCH
					Fsm.Event(eventTarget, sendEvent);
	#endif
					break;
			}

			Finish();
		}
	}
}
