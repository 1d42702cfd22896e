/*
 * On entering the state, passes the target object, with the configured depth, action, parent,
 * prefab and logging flags, to NPSManager.ManageParticleSystem.
 */
using HutongGames.PlayMaker;

	public class ManageNPSObject : FsmStateAction
	{
		public FsmGameObject targetObject;

		public FsmBool isPrefab;

		public FsmBool verboseLogging;

		public FsmInt depth;

		public NPSManager.EAction action;

		public FsmBool considerParent;

		public override void OnEnter()
		{
            NPSManager.ManageParticleSystem(targetObject.Value, depth.Value, action, considerParent.Value, isPrefab.Value, verboseLogging.Value);
		}
	}
