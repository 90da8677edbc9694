using Helper;
using HutongGames.PlayMaker;

namespace Frankenstein.PlayMaker.Actions
{
	/// <summary>
	/// Special Frankenstein action to check is a sound reference as the name is no longer playing
	/// </summary>
	public class CheckSoundEnded : FsmStateAction
	{
		public UnityEngine.AudioClip clip;

		[Tooltip( "Event to send if the Bool variable is True." )]
		public FsmEvent isTrue;

		[Tooltip( "Event to send if the Bool variable is False." )]
		public FsmEvent isFalse;

		[Tooltip( "Repeat every frame while the state is active." )]
		public bool everyFrame;

		private UnityEngine.AudioSource source;

		public override void OnEnter()
		{
			source = AudioManager.instance.GetSource(clip);

			Fsm.Event( source.isPlaying ? isFalse : isTrue );

			if( !everyFrame )
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			Fsm.Event( source.isPlaying ? isFalse : isTrue );
		}
	}
}
