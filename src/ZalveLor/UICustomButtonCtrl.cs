/*
 * A UI Button that drives its Animator from selection events. Selecting it fires the "Start"
 * trigger, deselecting it jumps straight to the "Wait" state, and submitting it logs the selected
 * object's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor
{
	[RequireComponent(typeof(Animator))]
	public class UICustomButtonCtrl : Button
	{
		private Animator _animator;

		private void Start()
		{
			_animator = GetComponent<Animator>();
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			PlayAnimation();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			base.OnDeselect(eventData);
			StopAnimation();
		}

		public override void OnSubmit(BaseEventData eventData)
		{
			base.OnSubmit(eventData);
			Debug.Log("CustomButton - clicked " + eventData.selectedObject.name);
		}

		private void PlayAnimation()
		{
			_animator.SetTrigger("Start");
		}

		private void StopAnimation()
		{
			// Play switches to the state immediately rather than waiting for a transition, so
			// deselection cuts off the selected animation at once.
			_animator.Play("Wait");
		}
	}
}
