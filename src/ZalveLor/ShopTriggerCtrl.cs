/*
 * Shop entrance in the level: its PlayerSensor reports Mime players entering and leaving, which
 * shows or hides the prompt sprite and arms Update to watch for Player1's Punch input. That input
 * freezes player input and asks through InfoMessageBoxCtrl whether to enter; yes stores this
 * shop's items and name in ShopDataManager and sends the GoToShop UI event, no restores input.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveLor.Sensors;
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalveLor
{
    public class ShopTriggerCtrl : BaseBehaviour
    {
        public ShopDataManager.ShopItemData[] availableShopItems;
        public GameObject shopPromptSprite;
        public string uniqueShopName;
        public bool disabled;

        private InfoMessageBoxCtrl _info;
        private PlayerSensor _sensor;
        private PlayersManager _pm;
        private ZenroNix.UI.UIManager _uiManager;
        private ShopDataManager _sdm;
        /// <summary>
        /// True while a Mime player is in the sensor; Update polls for input only then.
        /// </summary>
        private bool _canPressDialogKey;

        private void Awake()
        {
            _info = FindObjectOfType<InfoMessageBoxCtrl>();
            _pm = FindObjectOfType<PlayersManager>();
            _sdm = FindObjectOfType<ShopDataManager>();
            _sensor = GetComponent<PlayerSensor>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();

            if (shopPromptSprite != null)
                shopPromptSprite.GetComponent<SpriteRenderer>().enabled = false;
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable leaves no handlers on the sensor while
        /// this object is disabled.
        /// </summary>
        private void OnEnable()
        {
            if (_sensor != null)
            {
                _sensor.PlayerFound += OnPlayerFound;
                _sensor.PlayerLost += OnPlayerLost;
            }
        }

        private void OnDisable()
        {
            if (_sensor != null)
            {
                _sensor.PlayerFound -= OnPlayerFound;
                _sensor.PlayerLost -= OnPlayerLost;
            }
        }

        void Update()
        {
            if (_canPressDialogKey)
            {
                var inputDown = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Punch);

                if (inputDown)
                {
                    // Only OnPlayerFound sets the flag again, so after an answer the prompt cannot
                    // reopen until the player leaves and re-enters the sensor.
                    _canPressDialogKey = false;

                    if (shopPromptSprite != null)
                        shopPromptSprite.GetComponent<SpriteRenderer>().enabled = true;

                    // Player input stays off while the dialog is up; DoNothing restores it, and
                    // ShowShop leaves it off.
                    _pm.EnablePlayersInput(false);
                    _info.Show("Enter the shop?", ShowShop, DoNothing);
                }
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "icon_shop.png");
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Only Mime players trigger the prompt, and only while the shop is not disabled.
            if (e.player.character == PlayerController.Character.Mime && !disabled)
            {
                if (shopPromptSprite != null)
                    shopPromptSprite.GetComponent<SpriteRenderer>().enabled = true;

                _canPressDialogKey = true;
            }
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Mime && !disabled)
            {
                if (shopPromptSprite != null)
                    shopPromptSprite.GetComponent<SpriteRenderer>().enabled = false;

                _canPressDialogKey = false;
            }
        }

        public void ShowShop()
        {
            // Items and name go into ShopDataManager before the GoToShop event, so the shop reads
            // this entrance's data when it loads.
            _sdm.SetAvailableItems(availableShopItems);
            _sdm.nextShopName = uniqueShopName;
            _info.Hide();

            _uiManager.SendUIEvent("GoToShop");
        }

        private IEnumerator DoShowShop()
        {
            yield return Fader.FadeToColor(0.3f, false, true);
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.UI_Shop, LoadSceneMode.Additive);
        }

        private void DoNothing()
        {
            _pm.EnablePlayersInput(true);
        }
    }
}
