/*
 * Shows the special-move-unlocked banner whenever SpecialMovesManager reports a single unlock or
 * that all moves are unlocked. Show colours and labels the banner, blocks the pause menu, takes
 * slow motion away from SlowMotionManager and slows time to 0.12, then fires the Start animation.
 * After animationDuration real seconds the pause block is lifted and the special moves tutorial
 * message is shown.
 */
using ZenroNix.UI;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Animator))]
    public class MoveUnlockedMessageCtrl : BaseBehaviour
    {
        private static readonly int Start = Animator.StringToHash(nameof(Start));

        public TextMeshProUGUI moveName;

        public TextMeshProUGUI colorMoveName;

        public Image moveNameBackground;

        public float animationDuration;

        private Animator _animator;

        private SpecialMovesManager _smm;

        private NewZalveLor.Scripts._Legacy.Managers.SpecialMovesUnlockedTutorialMessageCtrl _specialTutMessageCtrl;
        private ZenroNix.UI.UIManager _uiManager;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _smm = FindObjectOfType<SpecialMovesManager>();
            _specialTutMessageCtrl = FindObjectOfType<NewZalveLor.Scripts._Legacy.Managers.SpecialMovesUnlockedTutorialMessageCtrl>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
        }

        private void OnEnable()
        {
            _smm.SpecialMoveUnlocked += OnSpecialMoveUnlocked;
            _smm.AllSpecialMovesUnlocked += OnAllSpecialMovesUnlocked;
        }

        private void OnDisable()
        {
            _smm.SpecialMoveUnlocked -= OnSpecialMoveUnlocked;
            _smm.AllSpecialMovesUnlocked -= OnAllSpecialMovesUnlocked;
        }

        private void OnSpecialMoveUnlocked(object sender, SpecialMovesManager.SpecialMoveUnlockedEventArgs e)
        {
            Show(e.move);
        }

        private void OnAllSpecialMovesUnlocked(object sender, System.EventArgs e)
        {
            // With a null move the banner turns black and keeps its current text.
            Show(null);
        }

        public void Show(SpecialMovesManager.SpecialMove move, [CanBeNull] string overrideName = null)
        {
            moveNameBackground.color = move == null ? Color.black : move.color;
            colorMoveName.color = move == null ? Color.black : move.color;
            // moveName takes the override, else the move's name; with neither it keeps its text.
            // The coloured label mirrors it.
            moveName.text = overrideName ?? (move != null ? move.name.ToString() : moveName.text);
            colorMoveName.text = moveName.text;
            _uiManager.PreventPauseMenuLoading = true;
            _uiManager.PreventPauseMenuStack.Push(true);

            SlowMotionManager.Instance.SetManagedByOtherScript(true);
            // 0.0024 is 0.02 times the same 0.12, so physics steps keep their rate relative to
            // game time.
            Time.timeScale = .12f;
            Time.fixedDeltaTime = 0.0023999999f;

            // Resetting first drops any trigger still pending, so a repeat unlock fires Start only
            // once.
            _animator.ResetTrigger(Start);
            _animator.SetTrigger(Start);
            StartCoroutine(WaitForAnimation());
        }

        private System.Collections.IEnumerator WaitForAnimation()
        {
            // This is a realtime wait because scaled time runs at 0.12 and would stretch the wait
            // roughly eightfold.
            yield return new WaitForSecondsRealtime(animationDuration);

            _uiManager.PreventPauseMenuLoading = false;
            // The Count check keeps Pop from throwing on an empty stack.
            if (_uiManager.PreventPauseMenuStack.Count > 0)
                _uiManager.PreventPauseMenuStack.Pop();

            _specialTutMessageCtrl.Show();
        }
    }
}
