/*
 * One shop item button: it loads its remaining stock from save under a key built from the shop
 * name and item type, shows the count or an infinity icon, and enables the button only when the
 * main player can afford it and stock remains. A click runs the item's ShopItemPurchaseAction on
 * the main player; on success a limited stock drops by one and is saved shortly after. Selection
 * and pointer hover both show the item's picture, description and frame. It needs a parent
 * ShopCtrl and a PlayersManager in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveLor.SaveGame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(AudioSource))]
    public class ShopItemCtrl : BaseBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Data")]
        public ShopDataManager.ShopItemData type;
        [TextArea]
        public string description;
        public int cost;
        public Sprite largePicture;
        public ShopItemPurchaseAction onPurchaseAction;

        public AudioClip itemSelectedSound;
        public AudioClip itemPurchasedSound;
        public AudioClip itemNotAvailableSound;

        /// <summary>
        /// Set in Start from the saved value; a negative value marks infinite stock.
        /// </summary>
        public int maxAvailableStocks;

        [HideInInspector()]
        public int availableStocks;

        public bool purchaseDenied;

        [Header("References")]
        public TextMeshProUGUI costText;
        public Image largePictureImage;
        public TextMeshProUGUI descriptionText;
        public Image selectionFrameImage;
        public TextMeshProUGUI availableText;
        public Image infinityImage;
        public TextMeshProUGUI numberText;

        private ShopCtrl _shop;
        private Button _button;
        private PlayersManager _pm;
        private AudioSource _audio;
        private Animator _animator;
        private Coroutine _lateAvailSaver;
        private bool _infiniteStocks;

        private void Awake()
        {
            costText.text = GetCostString();
            _button = GetComponent<Button>();
            _pm = FindObjectOfType<PlayersManager>();
            _shop = GetComponentInParent<ShopCtrl>();
            _audio = GetComponent<AudioSource>();
            _animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnButtonClick);
        }

        private void Start()
        {
            // The key joins the shop name with the item type, so the same item in different shops
            // keeps separate counts.
            string saveId = GetSaveIdName();

            maxAvailableStocks = SaveGameManager.LoadStringIdentifier(saveId, type.availability);
            availableStocks = maxAvailableStocks;

            // Negative means infinite: the count label is swapped for the infinity icon and
            // purchases never lower stock.
            _infiniteStocks = maxAvailableStocks < 0;

            if (_infiniteStocks)
            {
                numberText.gameObject.SetActive(false);
                infinityImage.gameObject.SetActive(true);
            }
            else
            {
                numberText.gameObject.SetActive(true);
                infinityImage.gameObject.SetActive(false);
                numberText.text = GetAvailableString(availableStocks);
            }

            CheckPurchaseable();
        }

        private void OnButtonClick()
        {
            // The purchase sound plays before the attempt, so it is heard even when the action
            // refuses.
            _audio.PlayOneShot(itemPurchasedSound);

            var didPurchase = onPurchaseAction.OnPurchase(_pm.MainPlayer, this);

            // Purchase actions do not touch stock themselves; only a true result lowers it here.
            if (didPurchase)
            {
                if (!_infiniteStocks)
                    AddAvailableItems(-1);
            }

            _shop.CheckItemsPurchaseable();
        }

        private string GetSaveIdName()
        {
            return _shop.ShopDataManager.nextShopName + type.type;
        }

        private string GetCostString()
        {
            return ": " + cost;
        }

        private void HandleSelected()
        {
            _audio.PlayOneShot(itemSelectedSound);
            largePictureImage.sprite = largePicture;
            descriptionText.text = description;
            selectionFrameImage.gameObject.SetActive(true);
        }

        private void HandleDeselect()
        {
            selectionFrameImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Updates the count and label at once and starts LateSaveAvailableItems with the new
        /// value, which writes it 0.2 seconds later.
        /// </summary>
        public void AddAvailableItems(int amt)
        {
            availableStocks += amt;

            if (_lateAvailSaver != null)
            {
                StopCoroutine(_lateAvailSaver);
                _lateAvailSaver = null;
            }

            numberText.text = GetAvailableString(availableStocks);

            StartCoroutine(LateSaveAvailableItems(availableStocks));
        }

        private string GetAvailableString(int av)
        {
            return av.ToString();
        }

        /// <summary>
        /// The count arrives as a parameter, so the value saved is the one at scheduling time, not
        /// at write time.
        /// </summary>
        IEnumerator LateSaveAvailableItems(int amt)
        {
            yield return new WaitForSeconds(0.2f);

            var id = GetSaveIdName();

            SaveGameManager.SaveStringIdentifier(id, amt);

            _lateAvailSaver = null;
        }

        /// <summary>
        /// Interactable only when coins reach cost and, for limited stock, at least one remains.
        /// Example: cost 5 with 4 coins disables the button; 5 coins with 0 stock also disables it.
        /// </summary>
        public void CheckPurchaseable()
        {
            if (_infiniteStocks)
            {
                if (_pm.MainPlayer.Coins < cost)
                    _button.interactable = false;
                else
                    _button.interactable = true;
            }
            else
            {
                if (_pm.MainPlayer.Coins < cost || availableStocks <= 0)
                    _button.interactable = false;
                else
                    _button.interactable = true;
            }
        }

        public bool HasInfiniteStocks()
        {
            return _infiniteStocks;
        }

        /// <summary>
        /// Keyboard or gamepad selection and mouse hover share the same handlers, so hovering shows
        /// the picture and description as selecting does.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            HandleSelected();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            HandleDeselect();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            HandleSelected();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HandleDeselect();
        }
    }
}
