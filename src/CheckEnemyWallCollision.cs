/*
 * On entry, looks up a WallCollisionChecker on the enemy object and reads its colliding flag; no
 * event or state change follows from the result, and OnUpdate does nothing.
 */
using HutongGames.PlayMaker;
using ZalveLor.Sensors;
using UnityEngine;

public class CheckEnemyWallCollision : FsmStateAction
{

	public FsmGameObject enemy;

	WallCollisionChecker checkerComponent;

	public CheckEnemyWallCollision()
	{
	}

	public override void OnEnter()
	{
		// enemy.Value must be set, or GetComponent is called on a null object.
		checkerComponent = enemy.Value.GetComponent<WallCollisionChecker>();
		if ( checkerComponent != null )
		{
			if ( EnemyHittingWall () )
			{
				// Hit wall!
			}
		}
	}

	public override void OnUpdate()
	{
	}

	bool EnemyHittingWall()
	{
		return checkerComponent.colliding;
	}
}
