/*
 * On entry, sends blockEvent if the enemy player's current combo equals blockingCombo and this
 * player's enemy version lists that combo as blocked, optionally storing the version's colour
 * first.
 */
using ZalveLor.CharacterSpecific;
using HutongGames.PlayMaker;
using System.Linq;

namespace ZalveLor
{
	public class CheckComboBlock : PlayerStateAction
	{
		public ComboSequenceManager.ComboName blockingCombo;
		public FsmGameObject enemyPlayer;
		public FsmEvent blockEvent;
		public FsmColor storeColor;

		private EnemyCtrl _ec;
		private EnemyVersion _v;
		private PlayerController _enemy;
		public CheckComboBlock () {}

		public override void OnEnter ()
		{
			// enemyPlayer.Value must be set before entry; GetComponent is called on it directly.
			_enemy = enemyPlayer.Value.GetComponent<PlayerController>();
			
			_ec = playerCtrl.EnemyCtrl;
			if ( _ec == null )
			{
				Finish();
				return;
			}
			_v = _ec.version;
			if ( _v == null )
			{
				Finish();
				return;
			}

			// When the combo cannot be blocked, nothing is sent and Finish is not called, so the
			// state stays in this action.
			if ( CanBlockCurrentCombo () )
			{
				if ( !storeColor.IsNone )
				{
					storeColor.Value = _v.color;
				}
				Fsm.Event( blockEvent );
				Finish();
			}
		}

		private bool CanBlockCurrentCombo()
		{
			if ( _enemy == null ) { return false; }
			if ( _enemy.CurrentCombo == null ) { return false; }
            // Both tests must pass: matching blockingCombo alone is not enough if the version does
            // not list it.
            return _enemy.CurrentCombo.comboName == blockingCombo && _v.blockedCombos.Contains( _enemy.CurrentCombo.comboName );
		}
	}
}
