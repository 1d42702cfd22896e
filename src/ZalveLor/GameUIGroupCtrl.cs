/*
 * Controls the game UI canvas group: visibility of the whole UI and of the HUD groups by alpha,
 * which rhino life bar group is shown, and the border key icon. The life bar choice comes from the
 * saved all-specials-unlocked flag. On the first run of the first level, it waits until player 0
 * presses any button, which Update watches for; in every other case OnEnable applies it at once.
 * OnEnable also reads the arena-done flag from the save to show or hide the border key.
 */
using UnityEngine;
using ZalveLor.SaveGame;
using Rewired;

namespace ZalveLor
{
    [RequireComponent(typeof(CanvasGroup))]
    public class GameUIGroupCtrl : MainGroupBehaviour
    {
        public CanvasGroup[] playerHUDGroups;
        public CanvasGroup[] weakPlayerHUDGroups;
        public CanvasGroup CanvasGroup { get; private set; }

        public GameObject weakRhinoLifebarGroup = null;
        public GameObject normalRhinoLifebarGroup = null;
        public PlayerHUDCtrl normalRhinoHud;
        public GameObject borderKey;
        
        private void Awake()
        {
            CanvasGroup = GetComponent<CanvasGroup>();
            // Read once here, before OnEnable and Update rely on it.
            _isFirstRun = Utilities.IsFirstRun();
        }

        private void OnEnable()
        {
            if(!Utilities.IsFirstLevel() || !_isFirstRun)
                EnableProperLifeBar();

            _keyBorderObtained = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.BR_Arena_Done, false);

            ShowBorderKey(_keyBorderObtained);
        }

        private void Update()
        {
            if (_isFirstRun)
            {
                // _levelStarted makes this fire once; after that Update does nothing.
                if (Utilities.IsFirstLevel() && !_levelStarted)
                {
                    if (ReInput.players.GetPlayer(0).GetAnyButtonDown())
                    {
                        _levelStarted = true;
                        EnableProperLifeBar();
                    }
                }
            }
        }

        private void EnableProperLifeBar()
        {
            // A missing save entry defaults to false, which shows the weak life bar.
            var isBossRhinoReady = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_All_Specials_Unlocked, false);

            normalRhinoLifebarGroup.SetActive(isBossRhinoReady);
            weakRhinoLifebarGroup.SetActive(!isBossRhinoReady);
        }

        public void ShowBorderKey(bool show)
        {
            borderKey.SetActive(show);
        }

        public void ShowUI(bool show)
        {
            CanvasGroup.alpha = show ? 1 : 0;
        }

        public void ShowHUD(bool show)
        {
            foreach (var g in playerHUDGroups)
                g.alpha = show ? 1 : 0;
            foreach (var g in weakPlayerHUDGroups)
                g.alpha = show ? 1 : 0;
        }

        private bool _isFirstRun;
        private bool _levelStarted;
        private bool _keyBorderObtained;
    }
}
