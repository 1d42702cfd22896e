/*
 * Shows a chosen set of button prompts on a tutorial pad. Awake gathers the child buttons and
 * hides them all. ShowKeys hides everything, shows the buttons whose id is in the list, and then
 * fires the Start animator trigger.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class TutorialPadCtrl : BaseBehaviour
    {
        private TutorialPadButtonCtrl[] _buttons;
        private Animator _animator;

        private const string StartTrigger = "Start";

        private void Awake()
        {
            _buttons = GetComponentsInChildren<TutorialPadButtonCtrl>();
            _animator = GetComponent<Animator>();
            HideAllButtons();
        }

        private void Bounce()
        {
            // Resetting first clears any pending trigger before it is set again.
            _animator.ResetTrigger(StartTrigger);
            _animator.SetTrigger(StartTrigger);
        }

        public void HideAllButtons()
        {
            _buttons.ToList().ForEach(b => { b.gameObject.SetActive(false); });
        }

        public void ShowKeys(List<string> ids)
        {
            HideAllButtons();

            foreach (var currentId in ids)
            {
                // Several buttons may share an id, and all of them are shown. Ids with no matching
                // button are ignored.
                _buttons.Where(b => b.id == currentId).ToList().ForEach(b => { b.gameObject.SetActive(true); });
            }

            Bounce();
        }
    }
}
