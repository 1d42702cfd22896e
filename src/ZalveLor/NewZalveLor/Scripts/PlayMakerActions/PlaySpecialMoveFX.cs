/*
 * Plays or stops the player's SpecialMoveFXCtrl whose id equals effectName, inactive ones
 * included. When it plays and uniqueIfPlay is set, it also stops every other one.
 */
using System.Linq;
using ZalveLor.NewZalveLor.Scripts.Controllers;
using HutongGames.PlayMaker;

namespace ZalveLor.NewZalveLor.Scripts.PlayMakerActions
{
	public class PlaySpecialMoveFX : PlayerStateAction
	{
		public FsmBool play;
		public FsmString effectName;
		public FsmBool uniqueIfPlay;

		private SpecialMoveFXCtrl _fx;
		private SpecialMoveFXCtrl[] _otherFxs;

		public override void OnEnter()
		{
			// SingleOrDefault throws if two effects share the id, and gives null if none match.
			_fx = playerCtrl.GetComponentsInChildren<SpecialMoveFXCtrl>(true)
				.SingleOrDefault(fx => fx.id == effectName.Value);

			_otherFxs = playerCtrl.GetComponentsInChildren<SpecialMoveFXCtrl>(true)
				.Where(fx => fx.id != effectName.Value).ToArray();

			if (_fx == null) return;

			_fx.Play(play.Value);

			if (play.Value && uniqueIfPlay.Value)
			{
				foreach (var fx in _otherFxs)
				{
					fx.Play(false);
				}
			}

			Finish();
		}
	}
}
