/*
 * Runs the moves page of the pause menu. It finds one Moves and one Combos list and tab among its
 * children, switches between them, and shows the chosen move's description and video. Each frame
 * it compares the page controller's IsActive with its last value: when the page becomes active it
 * opens the Moves list, and while the page is active horizontal input switches lists. Tabs call
 * OnTabClicked and lists call SetMove, so Awake has to link the lists before they report
 * selections.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class MovesMenuCtrl : BaseBehaviour
    {
        public VideoPlayer videoPlayer;
        public TextMeshPro moveDescriptionText;

        MovesMenuListCtrl _movesList;
        MovesMenuListCtrl _combosList;
        MovesMenuTabCtrl _movesTab;
        MovesMenuTabCtrl _combosTab;
        PauseMenuPageCtrl _pageCtrl;

        /// <summary>
        /// Defaults to Moves, the enum's first value, so clicking the Moves tab before any switch
        /// does nothing.
        /// </summary>
        MovesMenuListCtrl.ListType _activeList;
        bool _isPageActive;

        void Awake()
        {
            _pageCtrl = gameObject.GetComponent<PauseMenuPageCtrl>();

            // List.Find returns null when no child has the type, and the SetMenuCtrl calls below
            // would then throw.
            var allLists = gameObject.GetComponentsInChildren<MovesMenuListCtrl>().ToList();
            _movesList = allLists.Find(ctrl => ctrl.listType == MovesMenuListCtrl.ListType.Moves);
            _combosList = allLists.Find(ctrl => ctrl.listType == MovesMenuListCtrl.ListType.Combos);

            var allTabs = gameObject.GetComponentsInChildren<MovesMenuTabCtrl>().ToList();
            _movesTab = allTabs.Find(ctrl => ctrl.listType == MovesMenuListCtrl.ListType.Moves);
            _combosTab = allTabs.Find(ctrl => ctrl.listType == MovesMenuListCtrl.ListType.Combos);
            
            _movesList.SetMenuCtrl(this);
            _combosList.SetMenuCtrl(this);
        }

        void Start()
        {
            // Takes the starting value as the baseline, so a page that is already active at Start
            // is not seen as becoming active and Moves is not opened automatically.
            _isPageActive = _pageCtrl.IsActive;
        }

        public void Update()
        {
            if (_isPageActive != _pageCtrl.IsActive)
            {
                _isPageActive = _pageCtrl.IsActive;
                if (_isPageActive)
                {
                    SetActive(MovesMenuListCtrl.ListType.Moves);
                }
            }

            if (_isPageActive)
            {
                // Each direction switches only from the other list, so holding right stays on
                // Combos instead of toggling every frame.
                if (InputManager.GetInput(InputManager.InputAction.MoveHorizontal) > 0f && _activeList == MovesMenuListCtrl.ListType.Moves)
                {
                    SetActive(MovesMenuListCtrl.ListType.Combos);
                }
                if (InputManager.GetInput(InputManager.InputAction.MoveHorizontal) < 0f && _activeList == MovesMenuListCtrl.ListType.Combos)
                {
                    SetActive(MovesMenuListCtrl.ListType.Moves);
                }
            }
        }

        public void OnTabClicked(MovesMenuListCtrl.ListType listType)
        {
            if (listType != _activeList)
            {
                SetActive(listType);
            }
        }

        public void SetActive(MovesMenuListCtrl.ListType listType)
        {
            // Each case hides the other list before showing this one, then updates the highlights.
            // It selects the first button last, because selecting it calls back into SetMove and
            // needs the list already active.
            switch (listType)
            {
                case MovesMenuListCtrl.ListType.Moves:
                    _combosList.gameObject.SetActive(false);
                    _movesList.gameObject.SetActive(true);
                    _combosTab.SetHighlight(false);
                    _movesTab.SetHighlight(true);
                    _movesList.AfterSetActive();
                    _activeList = MovesMenuListCtrl.ListType.Moves;
                    break;
                case MovesMenuListCtrl.ListType.Combos:
                    _movesList.gameObject.SetActive(false);
                    _combosList.gameObject.SetActive(true);
                    _movesTab.SetHighlight(false);
                    _combosTab.SetHighlight(true);
                    _combosList.AfterSetActive();
                    _activeList = MovesMenuListCtrl.ListType.Combos;
                    break;
            }
        }

        public void SetMove(string moveDescription, VideoClip moveVideo)
        {
            moveDescriptionText.text = moveDescription;
            // Stopping first makes the new clip start from the beginning.
            videoPlayer.Stop();
            videoPlayer.clip = moveVideo;
            videoPlayer.Play();
        }
    }
}
