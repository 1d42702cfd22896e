/*
 * Shows a track name and author with an animation each time the SoundtrackManager found on enable
 * reports a soundtrack starting. Tracks whose id is listed in trackExceptions, or whose name or
 * author is blank, are skipped, and each shown id is added to _shownSongs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
	public class UIMusicMessageCtrl : BaseBehaviour
	{
		public TextMeshProUGUI _trackName;
		public TextMeshProUGUI _authorName;
		public string[] trackExceptions;
		public string animationTriggerName;
		
		private Animator _animator;
		private SoundtrackManager _sm;
		private List<string> _shownSongs;

		private void Awake()
		{
			_shownSongs = new List<string>();
		}
		private void OnEnable()
		{
			_animator = GetComponent<Animator>();

			_sm = FindObjectOfType<SoundtrackManager>();
			if (_sm != null)
			{
				_sm.SoundtrackStarted += OnSoundtrackStarted;
			}
		}
		private void OnDisable()
		{
			if (_sm != null)
			{
				_sm.SoundtrackStarted -= OnSoundtrackStarted;
			}
		}
		
		private void OnSoundtrackStarted(object sender, SoundtrackManager.SoundtrackEventArgs e)
		{
			bool isAnException = trackExceptions.Contains(e.soundtrack.id);
			// Trim makes names made only of whitespace count as blank too.
			bool hasEmptyFields = e.soundtrack.trackAuthor.Trim() == string.Empty || e.soundtrack.trackName.Trim() == string.Empty;
			
			if(isAnException || hasEmptyFields)
				return;

			Show(e.soundtrack.trackName, e.soundtrack.trackAuthor);
			
			_shownSongs.Add(e.soundtrack.id);
		}

		public void Show(string trackName, string authorName)
		{
			_trackName.text = trackName;
			_authorName.text = authorName;
			
			// Resetting first clears a trigger still pending from an earlier song, so the new set
			// does not stack on it.
			_animator.ResetTrigger(animationTriggerName);
			_animator.SetTrigger(animationTriggerName);
		}
	}
}
