/*
 * Tracks the active cutscene and raises start and end events for single cutscenes and for cutscene
 * sequences. Setting CurrentCutscene controls player input: clearing it re-enables both players, a
 * playable cutscene disables them, and other cutscene types leave input as it was. The player
 * references come from the PlayersManager in OnEnable, so the setter relies on OnEnable having run
 * and on a main player existing. The Trigger methods only raise events; they never change
 * CurrentCutscene.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    public class CutsceneChangedEventArgs : EventArgs
    {
        public CutsceneCtrl cutscene;
    }

    public class CutsceneSequenceEventArgs : EventArgs
    {
        public CutscenesSequenceCtrl sequence;
    }

    public class CutscenesManager : BaseBehaviour
    {
        public event EventHandler<CutsceneChangedEventArgs> CutsceneStarted;
        public event EventHandler<CutsceneChangedEventArgs> CutsceneEnded;

        public event EventHandler<CutsceneSequenceEventArgs> CutsceneSequenceStarted;
        public event EventHandler<CutsceneSequenceEventArgs> CutsceneSequenceEnded;

        private CutsceneCtrl _currentCutscene;
        public CutsceneCtrl CurrentCutscene
        { 
            get { return _currentCutscene; }
            set
            {
                var cutscene = value;
                // Null means no cutscene is running, so control goes back to the players. The
                // second player is optional and may be absent.
                if (cutscene == null)
                {
                    _player1.Enable(true);
                    if(_player2 != null)
                        _player2.Enable(true);
                } 
                else if (cutscene.type == CutsceneType.Playable)
                {
                    _player1.Enable(false);
                    if(_player2 != null)
                        _player2.Enable(false);
                }
                    
                _currentCutscene = cutscene;
            }
        }

        private PlayerController _player1;
        private PlayerController _player2;
        private PlayersManager _pm;

        private void OnEnable()
        {
            _pm = FindObjectOfType<PlayersManager>();
            _player1 = _pm.MainPlayer;
            _player2 = _pm.SecondPlayer;
        }

        public void TriggerCutsceneStartedEvent(CutsceneCtrl targetCutscene)
        {
            // The event is raised only when it has subscribers, which avoids invoking a null
            // delegate. The other three Trigger methods use the same check.
            if(CutsceneStarted != null)
                CutsceneStarted(this, new CutsceneChangedEventArgs() { cutscene = targetCutscene });
        }

        public void TriggerCutsceneEndedEvent(CutsceneCtrl targetCutscene)
        {
            if(CutsceneEnded != null)
                CutsceneEnded(this, new CutsceneChangedEventArgs() { cutscene = targetCutscene });
        }

        public void TriggerCutsceneSequenceStartedEvent(CutscenesSequenceCtrl targetSequence)
        {
            if (CutsceneSequenceStarted != null)
                CutsceneSequenceStarted(this, new CutsceneSequenceEventArgs() { sequence = targetSequence });
        }

        public void TriggerCutsceneSequenceEndedEvent(CutscenesSequenceCtrl targetSequence)
        {
            if (CutsceneSequenceEnded != null)
                CutsceneSequenceEnded(this, new CutsceneSequenceEventArgs() { sequence = targetSequence });
        }
    }
}
