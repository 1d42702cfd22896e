/*
 * Event data naming a special move and its phase: started, going, ended or hitting.
 */
using UnityEngine;
using ZalveLor;

public class MoveEventArgs : System.EventArgs {

	public enum MoveState
	{
		Started,
		Going,
		Ended,
		Hitting
	}

	public SpecialMovesManager.SpecialMoveType moveName;
	public MoveState moveState;
}
