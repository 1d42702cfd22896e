/*
 * Named marker points in a hierarchy: MoveTargetCtrl carries an id and draws a magenta gizmo when
 * selected, and MoveTargetsCtrl finds one by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	public class MoveTargetCtrl : BaseBehaviour
	{
		public string id;

		void OnDrawGizmosSelected() 
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere (transform.position, .2F);
		}
	}

	public class MoveTargetsCtrl : BaseBehaviour
	{
		List<MoveTargetCtrl> _targets;
		
		void Awake()
		{
			_targets = GetComponentsInChildren<MoveTargetCtrl>().ToList();
		}
		
		public MoveTargetCtrl GetTarget(string id)
		{
			// Returns null when no child has the id and throws when several share it; the list is
			// fixed in Awake.
			return _targets.SingleOrDefault(t => t.id == id);
		}
	}
}
