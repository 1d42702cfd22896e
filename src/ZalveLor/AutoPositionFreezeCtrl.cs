/*
 * Calls FreezePosition on the parent player whenever its LifeChanged event fires, passing true for
 * the first three flags, then Delay, the constant 0.2f and rememberVelocity.
 */
using UnityEngine;

namespace ZalveLor
{
	[RequireComponent(typeof(FsmCtrl))]
	public class AutoPositionFreezeCtrl : BaseBehaviour 
	{
		private FsmCtrl _fsmCtrl;
		private PlayerController _player;

		public float Delay { get; set; }
	    public bool rememberVelocity = true;

		/// <summary>
		/// GetComponentInParent also searches this object itself; OnEnable subscribes through
		/// _player, so it must be found here.
		/// </summary>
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
			_player.FreezePosition (true, true, true, Delay, 0.2f, rememberVelocity);
		}


	}
}
