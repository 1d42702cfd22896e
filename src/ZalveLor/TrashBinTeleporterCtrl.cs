/*
 * Catches a TrashBinCtrl entering its trigger, fires the bin's area reaction, parents the bin
 * under this object, activates the toActivateOnEnter objects, and moves the bin along a curve from
 * where it entered to endPoint over movementDuration seconds. When the bin leaves the trigger it
 * goes back under its earlier parent.
 */
using System.Collections;
using ZalveLor.CharacterSpecific;
using UnityEngine;

namespace ZalveLor
{
	public class TrashBinTeleporterCtrl : BaseBehaviour
	{
		public Curves.CurveType movementCurve;
		public float movementDuration;
		public Transform endPoint;
		public string trashBinFsmEvent;
        public GameObject[] toActivateOnEnter;

		private Vector3 _startPosition = Vector3.zero;
		private TrashBinCtrl _trashBin;
		private Coroutine _trashBinMover;
		private Transform _currentParent;
		
		private void OnTriggerEnter(Collider other)
		{
			TrashBinCtrl trashBin = other.gameObject.GetComponent<TrashBinCtrl>();

			if(trashBin == null)
				return;

			_trashBin = trashBin;
			_startPosition = _trashBin.transform.position;

			_trashBin.TriggerAreaReaction();

			// A second bin entering before the first leaves overwrites this field and _trashBin,
			// so only the latest parent is kept.
			_currentParent = _trashBin.transform.parent;
			_trashBin.transform.SetParent(transform);
			
			foreach (var go in toActivateOnEnter)
			{
				go.SetActive(true);
			}
			
			_trashBinMover = StartCoroutine(MoveTrashBin());
		}
		private void OnTriggerExit(Collider other)
		{
			TrashBinCtrl trashBin = other.gameObject.GetComponent<TrashBinCtrl>();

			if(trashBin == null)
				return;
			
			_trashBin.transform.SetParent(_currentParent);
			
			_currentParent = null;
			_trashBin = null;
		}

		private IEnumerator MoveTrashBin()
		{
			// Each step writes world position, so the reparenting does not shift the path; the bin
			// is kept here because leaving the trigger on the way clears _trashBin.
			var trashBin = _trashBin;
			// endPoint.position is read on each step, so moving endPoint during the motion moves
			// the target.
			yield return Curves.Animate(0, movementDuration, Curves.GetCurve(movementCurve),
				t => trashBin.transform.position = Vector3.Lerp(_startPosition, endPoint.position, t));

			_trashBinMover = null;
		}
		
	}
}
