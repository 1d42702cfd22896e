/*
 * Sends collidedEvent while the player keeps touching another player that its PlayerSensor has
 * detected and that is not knocked out, but only if the player is moving toward it. The contact is
 * reported through collision-stay callbacks, which Awake switches on.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor.Sensors;

[ActionCategory("ZalveLor")]
public class CheckEnemyCollision : PlayerStateAction
{

	public FsmEvent collidedEvent;
	[ObjectType( typeof(PlayerSensor) )]
	public FsmObject playerSensor;

	public FsmGameObject collidedWith;

    public CheckEnemyCollision()
	{
	}

	public override void Reset()
	{
		playerSensor = null;
		collidedWith = null;
		collidedEvent = null;
	}

	public override void Awake()
	{
		// Without this flag the FSM does not forward collision-stay callbacks, so DoCollisionStay
		// would never run.
		Fsm.HandleCollisionStay = true;
	}

	public override void DoCollisionStay(Collision collisionInfo)
	{
		checkCollision( collisionInfo );
	}

	void checkCollision( Collision collisionInfo )
	{
		PlayerController collidedCharacter = collisionInfo.collider.GetComponent<PlayerController>();
		if ( collidedCharacter == null ) { return; }

		PlayerSensor sensor = playerSensor.Value as PlayerSensor;
		if ( sensor == null ) { return; }
		// Contact alone is not enough; the other player must also be in the sensor's detected
		// list.
		if ( !sensor.detectedPlayers.Contains( collidedCharacter ) ) { return; }

		if ( collidedCharacter.knockedOut ) { return; }

		// collidedWith is written before the direction test, so it holds the contact even when no
		// event is sent.
		collidedWith.Value = collidedCharacter.gameObject;
		
		// Only if moving towards
		Vector3 direction = collidedCharacter.transform.position - playerCtrl.transform.position;
		// targetVelocity's y component is placed on the world z axis, so this is a ground-plane
		// vector.
		Vector3 velocity = new Vector3( playerCtrl.targetVelocity.x, 0f, playerCtrl.targetVelocity.y );

		// A positive dot product means moving toward the other player: other at +3 on x, velocity
		// x 1, dot 3 fires; velocity x -1 gives -3 and nothing is sent.
		if ( Vector3.Dot( direction, velocity ) > 0 )
		{
			Fsm.Event ( collidedEvent );
		}
	}
}
