/*
 * Tracks button combos for one player. Awake finds the parent PlayerController and its Rewired
 * player, and copies each Combo so progress is kept per controller. Each frame Update checks every
 * combo's current section. An Input section advances on a button press and fires its FSM event if
 * set. A Pause section advances after pauseDuration unless a cancel button restarts it. The last
 * section raises ComboSequenceCompleted and rewinds to section 1. OnFsmChanging stops checking
 * while the current FSM is not named ActionTree.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using ZalveLor.Combos;
using System.Linq;

namespace ZalveLor
{
	public class CombosCtrl : BaseBehaviour
	{
		#region ComboSequenceEventArgs
		public class ComboSequenceEventArgs : System.EventArgs
		{
			public InputManager.InputAction lastAction;
			public float endTime;
		}
		#endregion

		#region Public Delegates & Events
		public event System.EventHandler<ComboSequenceEventArgs> ComboSequenceCompleted;

		public event System.EventHandler<ComboSequenceEventArgs> ComboSequenceCanceled;
		#endregion

		[Header("Combos")]
		public Combo[] playerCombos;




		#region Private Fields
		private PlayerController _pc;
		private int _playerIndex;
		private Rewired.Player _inputPlayer;

		private float _currentStartTime;
		/// <summary>
		/// Time each combo entered its current Pause section; the entry is removed when the pause
		/// ends or is cancelled.
		/// </summary>
		private Dictionary<Combo, float> _pauseStartTimes = new Dictionary<Combo, float>();
		#endregion

		#region Various settings Fields
		[Header("Various Settings")]
		public float pauseDuration = 0.2f;

		public float missingInputResetTime = 0.2f;
		#endregion

		/// <summary>
		/// Set by OnFsmChanging; true only while the new FSM is named ActionTree.
		/// </summary>
		private bool _canCheckCombos = true;

		#region MonoBehaviours
		private void OnEnable()
		{
			_pc.FsmCtrl.FsmChanging += this.OnFsmChanging;
		}

		private void OnDisable()
		{
			_pc.FsmCtrl.FsmChanging -= this.OnFsmChanging;
		}

		private void Awake()
		{
			_pc = GetComponentInParent<PlayerController>();
			_playerIndex = _pc.playerID;
			_inputPlayer = ReInput.players.GetPlayer(_playerIndex);
			// Copies every Combo asset so currentSectionIndex advances on this controller's copy,
			// not on the shared asset.
			playerCombos = playerCombos.Select(c => Instantiate(c)).ToArray();
		}

		#region Starting Cohroutine Code
		private IEnumerator UpdateCombos()
		{
			if(_canCheckCombos == false) yield break;

			foreach(Combo c in playerCombos)
			{
				// Each combo carries its own index; Awake copies the Combo assets, so the index
				// belongs to this controller only.
				ComboSection s = c.sections[c.currentSectionIndex];
				if(s.sectionType == ComboSectionType.Input)
				{
					if(_inputPlayer.GetButtonDown(s.inputAction.ToString()))
					{
						if(string.IsNullOrEmpty(s.fsmEventName) == false)
						{
							_pc.FsmCtrl.ActionsFsm.Fsm.Event(s.fsmEventName);
						}

						if(c.currentSectionIndex == c.sections.Length - 1)
						{
							if(ComboSequenceCompleted != null)
							{
								ComboSequenceCompleted(this, new ComboSequenceEventArgs()
								{
									endTime = Time.time,
									lastAction = s.inputAction
								});
							}

							//glow
							c.currentSectionIndex = 1;

							break;//for not to interfere with subsequent sections and their corout
						}
						else
						{
							c.currentSectionIndex++;
						}
					}
				}
				else if(s.sectionType == ComboSectionType.Pause)
				{
					Combo cCopy = c;
					// Progress is applied in the callback through cCopy; on failure the index
					// stays as it is.
					yield return CheckForPause(delegate(bool success)
					{
						if(success == true)
						{
							cCopy.currentSectionIndex++;
						}
						else
						{
							//resetSequence
						}
					});
				}
			}
			yield return new WaitForEndOfFrame();
		}

		private IEnumerator CheckForPause(System.Action<bool> onCompleted)
		{
			bool success = true;
			float currentTime = 0;
			// Time.deltaTime is added without yielding, so the whole count runs inside one call:
			// 0.2 s with a 0.02 s delta loops about 11 times, stopping early if GetAnyButton is
			// true.
			while(currentTime <= pauseDuration)
			{
				currentTime += Time.deltaTime;
				if(_inputPlayer.GetAnyButton() == true)
				{
					success = false;
					break;
				}
			}

			onCompleted(success);

			yield return null;
		}
		#endregion

		private void Update()
		{
			if(_canCheckCombos == false) return;

			// Sections are read by index, so currentSectionIndex must stay below sections.Length.
			foreach(Combo c in playerCombos)
			{
				ComboSection s = c.sections[c.currentSectionIndex];
				if(s.sectionType == ComboSectionType.Input)
				{
					if(_inputPlayer.GetButtonDown(s.inputAction.ToString()))
					{
						if(string.IsNullOrEmpty(s.fsmEventName) == false)
						{
							_pc.FsmCtrl.ActionsFsm.Fsm.Event(s.fsmEventName);
						}

						if(c.currentSectionIndex == c.sections.Length - 1)
						{
							CompleteCombo(c, s);

							break;//for not to interfere with subsequent sections and their corout
						}

						GoToNextStep(c);
					}
				}
				else if(s.sectionType == ComboSectionType.Pause)
				{
					// The first frame in a Pause section only records its start time; cancel and
					// timeout checks begin on the next frame.
					if(_pauseStartTimes.TryGetValue(c, out _currentStartTime) == false)
					{
						_pauseStartTimes[c] = Time.time;
						_currentStartTime = Time.time;
					}
					else
					{
						// Pressing any pauseCancelActions button drops the timer, restarts the
						// combo at section 1 and raises ComboSequenceCanceled.
						if(CheckMultipleActions(s.pauseCancelActions) == true)
						{
							_pauseStartTimes.Remove(c);
							c.currentSectionIndex = 1;//restart combo

							if(ComboSequenceCanceled != null)
							{
								ComboSequenceCanceled(this, new ComboSequenceEventArgs()
								{
									endTime = Time.time,
									lastAction = s.inputAction
								});
							}
						}

						float currentTime = Time.time - _currentStartTime;
						// Once pauseDuration has passed (0.2 s by default), the pause counts as
						// done, and the combo completes or advances like an input step.
						if(currentTime >= this.pauseDuration)
						{
							_pauseStartTimes.Remove(c);
							if(c.currentSectionIndex == c.sections.Length - 1)
							{
								CompleteCombo(c, s);
							}
							else
							{
								GoToNextStep(c);
							}
						}
					}
				}
			}
		}

		private bool CheckMultipleActions(InputManager.InputAction[] actions)
		{
			// True when any listed button went down this frame; an empty array gives false.
			return actions.Any(a => _inputPlayer.GetButtonDown(a.ToString()));
		}

		private void CompleteCombo(Combo c, ComboSection s)
		{
			// Raises ComboSequenceCompleted, when anyone is subscribed, with the current time and
			// the last section's action.
			if(ComboSequenceCompleted != null)
			{
				ComboSequenceCompleted(this, new ComboSequenceEventArgs()
				{
					endTime = Time.time,
					lastAction = s.inputAction
				});
			}

			//glow
			c.currentSectionIndex = 1;
		}

		private void GoToNextStep(Combo currentCombo)
		{
			currentCombo.currentSectionIndex++;
		}

		private void OnFsmChanging(object sender, FsmChangeEventArgs e)
		{
			if(e.newFsm == null)
			{
				Debug.LogError(this.LogTag + "newFsm is null in event args.");
				return;
			}

			// Any FSM not named ActionTree stops Update and UpdateCombos until the next change.
			_canCheckCombos = e.newFsm.FsmName == "ActionTree";
		}
		#endregion
	}
}
