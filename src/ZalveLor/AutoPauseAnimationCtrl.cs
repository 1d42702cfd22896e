/*
 * Pauses the parent player's current animation each time its LifeChanged event fires, passing
 * Delay and the constant 0.2f. Awake caches the PlayerController before OnEnable subscribes to it,
 * so one must exist on this object or above it.
 */
using UnityEngine;

namespace ZalveLor
{
	public class AutoPauseAnimationCtrl : BaseBehaviour 
	{
		private FsmCtrl _fsmCtrl;
		private PlayerController _player;

		public float Delay { get; set; }

		void Awake()
		{
			_fsmCtrl 	= GetComponent<FsmCtrl> ();
			_player 	= GetComponentInParent<PlayerController> ();
		}

		void OnEnable()
		{
			_player.LifeChanged += OnLifeChanged;
		}

		void OnDisable()
		{
			_player.LifeChanged -= OnLifeChanged;
		}

		void OnLifeChanged (object sender, LifeChangedEventArgs e)
		{
			_player.AnimationCtrl.PauseCurrentAnimation (Delay, 0.2f);
		}


	}
}
