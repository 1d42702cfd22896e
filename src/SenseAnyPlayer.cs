/*
 * Player state action with an entry step that performs no work.
 */
using HutongGames.PlayMaker;

public class SenseAnyPlayer : PlayerStateAction {

	public override void OnEnter() {
	}
}
