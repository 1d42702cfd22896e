/*
 * Shows a confirm/cancel message box for Player1. Confirming needs the confirm input held until
 * the radial fill reaches amountToDismiss, while releasing cancel closes the box at once. Hide
 * clears confirmAction, and that is what stops UpdateDialogueDismiss from reading input.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor {
	public class InfoMessageBoxCtrl : BaseBehaviour {

		// Public
		public TextMeshProUGUI text;
		public System.Action confirmAction;
		public System.Action cancelAction;
		public Image circularProgressImage;
		public float amountToDismiss;
		public float increaseRate;
		public InputManager.InputAction confirmInputAction;
		public InputManager.InputAction cancelInputAction;

		// Private
		float _currentAmount;
		bool _increasing;

		// Methods
		void Awake() {
			Utilities.EnableTextAndImages( gameObject, false );
		}

		void Update() {
			UpdateDialogueDismiss();
		}

		public void Show( string messageText, System.Action confirmAction, System.Action cancelAction ) {
			this.confirmAction = confirmAction;
			this.cancelAction = cancelAction;
			text.text = messageText;
			Utilities.EnableTextAndImages( gameObject, true );
		}

		public void Hide() {
			confirmAction = null;
			Utilities.EnableTextAndImages( gameObject, false );
		}

		void UpdateDialogueDismiss() {
			if( confirmAction == null ) {
				return;
			}

			if( cancelAction != null ) {
				if( InputManager.GetInputUp( InputManager.InputSource.Player1, cancelInputAction ) ) {
					Hide();
					cancelAction();
				}
			}

			// A press starts filling and a release resets it, so the hold must be unbroken.
			if( InputManager.GetInputDown( InputManager.InputSource.Player1, confirmInputAction ) ) {
				_increasing = true;
			}
			else if( InputManager.GetInputUp( InputManager.InputSource.Player1, confirmInputAction ) ) {
				_increasing = false;
				_currentAmount = 0;
			}

			if( _increasing ) {
				// With increaseRate 0.5 and amountToDismiss 1, the button must be held for about
				// two seconds; the fill image shows the raw amount.
				_currentAmount += increaseRate * Time.deltaTime;
				circularProgressImage.fillAmount = _currentAmount;
				if( _currentAmount >= amountToDismiss ) {
					_increasing = false;
					_currentAmount = 0;

					// Needed because a cancel earlier in this same frame may already have cleared
					// the action.
					if( confirmAction != null ) {
						confirmAction();
					}

					Hide();
				}
			}
			else {
				circularProgressImage.fillAmount = 0;
			}
		}
	}
}
