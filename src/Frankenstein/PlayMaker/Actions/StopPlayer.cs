/*
 * PlayMaker action that sets whether the player can move, by calling TogglePlayerInteractivity on
 * the PlayerController of the Player-tagged object with CanMove and stopWalk.
 */
namespace Frankenstein.PlayMaker.Actions
{
	using HutongGames.PlayMaker;
	using UnityEngine;

    public class StopPlayer : FsmStateAction
    {
		public FsmBool CanMove = false;
		public bool stopWalk = true;
		PlayerController _playerController = null;
		GameObject player = null;
		public PlayerController playerController
		{
			get
			{
				// The lookup is cached, but it repeats on every access until a PlayerController
				// has been found.
				if (_playerController == null)
				{
                    player = GameObject.FindGameObjectWithTag("Player");

                    if (player == null) return null;

                    _playerController = player.GetComponent<PlayerController>();
				}
				return _playerController;
			}
		}

        public override void Awake()
        {
            base.Awake();

            if (playerController!=null)
            _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Without a player the method returns before Finish, so the action stays unfinished
            // this frame.
            if (playerController == null) return;

			playerController.TogglePlayerInteractivity(CanMove.Value, stopWalk);

            Finish();
        }
    }
}
