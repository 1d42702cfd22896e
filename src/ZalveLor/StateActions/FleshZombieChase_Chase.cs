/*
 * On entry, looks up the Rhino character closest to the owner; if none is found it logs an error
 * and finishes, otherwise it stays active.
 */
namespace ZalveLor.StateActions
{
	public class FleshZombieChase_Chase : PlayerStateAction
	{
		private PlayerController _chaseTarget;

		public override void OnEnter()
		{
			_chaseTarget = Utilities.GetClosestCharacter(base.Owner, PlayerController.Character.Rhino);
			if (_chaseTarget == null)
			{
				UnityEngine.Debug.LogError(LogTag + "There is no Rhino in this level");
				Finish();
			}
		}
	}
}
