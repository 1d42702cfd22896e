/*
 * Runs the shop screen: Awake matches the item controls under it against the list stored in
 * ShopDataManager, hides the rest and links the remaining buttons into a left/right loop, and
 * Start selects the first one. While enabled it holds a pause-menu block on UIManager that
 * DoUnloadScene releases when the shop scene unloads, along with restoring time scale and player
 * input. Items call CheckItemsPurchaseable after each click so every button reflects the new coin
 * total.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveLor.SaveGame;
using ZenroNix.UI;
using Rewired.Integration.UnityUI;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
    public class ShopCtrl : BaseBehaviour
    {
        public bool closed;
        public string shopSceneName;

        /// <summary>
        /// Overwritten in Awake with ShopDataManager.nextShopAvailableItems, so an inspector value
        /// does not survive.
        /// </summary>
        public ShopDataManager.ShopItemData[] desiredItems;

        public ShopDataManager ShopDataManager { get; private set; }

        private ShopItemCtrl[] _allItems;
        /// <summary>
        /// Offered items in child order; this order sets the navigation loop and the first
        /// selection.
        /// </summary>
        private List<ShopItemCtrl> _availableItems;
        private EventSystem _eventSystem;

        private PlayersManager _pm;
        private ZenroNix.UI.UIManager _uiManager;

        /// <summary>
        /// Order matters: ShopDataManager must be found before DisableUnavailableItems reads it,
        /// and _availableItems must be filled before SetButtonsNavigation links the buttons.
        /// </summary>
        private void Awake()
        {
            _availableItems = new List<ShopItemCtrl>();

            _pm = FindObjectOfType<PlayersManager>();
            _allItems = GetComponentsInChildren<ShopItemCtrl>();
            _eventSystem = FindObjectOfType<RewiredStandaloneInputModule>().GetComponent<EventSystem>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();

            ShopDataManager = FindObjectOfType<ShopDataManager>();

            DisableUnavailableItems();

            SetButtonsNavigation();

        }

        /// <summary>
        /// Pushes a pause-menu block that DoUnloadScene pops, then fades the screen in.
        /// </summary>
        private void OnEnable()
        {
            if (_uiManager != null)
            {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }

            Fader.FadeToTransparent(FadeDurations.INGAME_TRANSITION, true, 0f, true);
        }

        void Start()
        {
            SetFirstItemAsSelected();
        }

        void Update()
        {
            if (InputManager.GetInputDown(InputManager.InputAction.Back))
            {
            }
        }

        /// <summary>
        /// Fades out, restores time scale and player input, unloads the shop scene, then lifts the
        /// pause-menu block; the Count check keeps Pop from throwing on an empty stack.
        /// </summary>
        private IEnumerator DoUnloadScene()
        {
            yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);

            Time.timeScale = 1f;
            _pm.EnablePlayersInput(true);

            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(Scenes.UI_Shop);
            
            
            if (_uiManager != null)
            {
                _uiManager.PreventPauseMenuLoading = false;

                if (_uiManager.PreventPauseMenuStack.Count > 0)
                    _uiManager.PreventPauseMenuStack.Pop();

            }
        }

        /// <summary>
        /// A purchase changes the player's coins, so every offered item rechecks affordability, not
        /// just the one clicked.
        /// </summary>
        public void CheckItemsPurchaseable()
        {
            foreach (var item in _availableItems)
            {
                item.CheckPurchaseable();
            }
        }

        private void DisableUnavailableItems()
        {
            desiredItems = ShopDataManager.nextShopAvailableItems;

            foreach (var item in _allItems)
            {
                // Frames start hidden; SetFirstItemAsSelected and the item's selection handlers
                // turn them on.
                item.selectionFrameImage.gameObject.SetActive(false);

                ShopDataManager.ShopItemData desiredItem;
                var isItemDesired = ItemIsDesired(item.type, desiredItems, out desiredItem);

                if (isItemDesired)
                {
                    // Awake here runs before any item's Start, so this availability is in place
                    // when ShopItemCtrl.Start passes it to the saved-stock load.
                    item.type.availability = desiredItem.availability;
                    _availableItems.Add(item);
                }
                else
                    item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Matches on the type field alone; when desired lists a type twice, the first entry wins.
        /// </summary>
        private bool ItemIsDesired(ShopDataManager.ShopItemData item, ShopDataManager.ShopItemData[] desired, out ShopDataManager.ShopItemData desiredItem)
        {
            foreach (var ir in desired)
            {
                if (ir.type == item.type)
                {
                    desiredItem = ir;
                    return true;
                }
            }

            desiredItem = null;
            return false;
        }

        /// <summary>
        /// Builds a wrap-around row: right goes to the next button and left to the previous, with
        /// the ends joined. With items A, B, C: A left C, right B; B left A, right C; C left B,
        /// right A. With two items both neighbours of each are the other; a single item gets
        /// Mode.None so arrows do not move.
        /// </summary>
        private void SetButtonsNavigation()
        {
            for (var i = 0; i < _availableItems.Count; ++i)
            {
                var button = _availableItems[i].GetComponent<UnityEngine.UI.Button>();

                if (_availableItems.Count == 1)
                    button.navigation = new UnityEngine.UI.Navigation() { mode = UnityEngine.UI.Navigation.Mode.None };
                else if (i == 0)
                {
                    var nav = new UnityEngine.UI.Navigation() { mode = UnityEngine.UI.Navigation.Mode.Explicit };
                    var buttonLeft = _availableItems[_availableItems.Count - 1].GetComponent<UnityEngine.UI.Button>();
                    var buttonRight = _availableItems[i + 1].GetComponent<UnityEngine.UI.Button>();
                    nav.selectOnRight = buttonRight;
                    nav.selectOnLeft = buttonLeft;
                    button.navigation = nav;
                }
                else if (i < _availableItems.Count - 1)
                {
                    var nav = new UnityEngine.UI.Navigation() { mode = UnityEngine.UI.Navigation.Mode.Explicit };
                    var buttonRight = _availableItems[i + 1].GetComponent<UnityEngine.UI.Button>();
                    var buttonLeft = _availableItems[i - 1].GetComponent<UnityEngine.UI.Button>();
                    nav.selectOnRight = buttonRight;
                    nav.selectOnLeft = buttonLeft;
                    button.navigation = nav;
                }
                else
                {
                    var nav = new UnityEngine.UI.Navigation() { mode = UnityEngine.UI.Navigation.Mode.Explicit };
                    var buttonLeft = _availableItems[i - 1].GetComponent<UnityEngine.UI.Button>();
                    var buttonRight = _availableItems[0].GetComponent<UnityEngine.UI.Button>();
                    nav.selectOnLeft = buttonLeft;
                    nav.selectOnRight = buttonRight;
                    button.navigation = nav;
                }
            }
        }

        private void SetFirstItemAsSelected()
        {
            // The first item this shop offers; throws when it offers none.
            var firstItem = _availableItems.First();

            // Navigation events must be on for the explicit left/right links to respond to input.
            _eventSystem.sendNavigationEvents = true;
            _eventSystem.SetSelectedGameObject(firstItem.gameObject);
            firstItem.selectionFrameImage.gameObject.SetActive(true);
        }
    }
}
