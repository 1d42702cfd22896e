/*
 * Mirrors a vector's x component depending on which side of the owner a target stands, writes the
 * result to an FSM variable and finishes in one frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class PositionBasedSign : FsmStateAction
	{
		public override void OnEnter()
		{
			GameObject owner = base.Owner;
			float offsetX = this.target.Value.transform.position.x - owner.transform.position.x;
			// A target to the right negates x, e.g. (2,1,0) becomes (-2,1,0), and
			// oppositeDirection then flips it back to (2,1,0).
			if (offsetX > 0f)
			{
				Vector3 value = this.vector.Value;
				value.x = -value.x;
				this.resultVector.Value = value;
			}
			else
			{
				Vector3 value2 = this.vector.Value;
				value2.x = value2.x;
				this.resultVector.Value = value2;
			}
			if (this.oppositeDirection.Value)
			{
				Vector3 value3 = this.resultVector.Value;
				value3.x = -value3.x;
				this.resultVector.Value = value3;
			}
			base.Finish();
		}

		public HutongGames.PlayMaker.FsmGameObject target;

		public HutongGames.PlayMaker.FsmVector3 vector;

		public HutongGames.PlayMaker.FsmVector3 resultVector;

		public HutongGames.PlayMaker.FsmBool oppositeDirection;
	}
}
