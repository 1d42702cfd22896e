/*
 * Shows a weapon-unlocked banner each time WeaponsManager raises WeaponUnlocked while this
 * component is enabled. DoShow fills both name texts and the image from the weapon entry, blocks
 * the pause menu through UIManager's flag and stack, and replays the timeline from its start under
 * slow motion. It then waits out the timeline's length, undoes the slow motion and the block, and
 * shows the shotgun tutorial message.
 */
using ZenroNix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace ZalveLor
{
    public class WeaponUnlockedMessageCtrl : BaseBehaviour
    {
        public TextMeshProUGUI weaponName;
        public TextMeshProUGUI coloredWeaponName;
        public Image weaponImage;
        public SlowMotionData slowMotionData;

        private WeaponsManager _wm;
        private PlayableDirector _pd;
        private ShotgunUnlockedTutorialMessageCtrl _shotgunUnlockedMessageCtrl;
        private ZenroNix.UI.UIManager _uiManager;

        void Awake()
        {
            // Looked up in Awake, which runs before OnEnable subscribes to this manager.
            _wm = FindObjectOfType<WeaponsManager>();
            _pd = GetComponent<PlayableDirector>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
            _shotgunUnlockedMessageCtrl = FindObjectOfType<ShotgunUnlockedTutorialMessageCtrl>();
        }

        void OnEnable()
        {
            _wm.WeaponUnlocked += OnWeaponUnlocked;
        }

        void OnDisable()
        {
            _wm.WeaponUnlocked -= OnWeaponUnlocked;
        }

        void OnWeaponUnlocked(object sender, WeaponsManager.WeaponUnlockedEventArgs e)
        {
            Show(e.weaponName);
        }

        public void Show(WeaponsManager.Weapon weapon)
        {
            StartCoroutine(DoShow(weapon));
        }

        System.Collections.IEnumerator DoShow(WeaponsManager.Weapon weapon)
        {
            // The enum value's name is used as display text for both labels.
            weaponName.text = weapon.weaponName.ToString();
            coloredWeaponName.text = weapon.weaponName.ToString();
            weaponImage.sprite = weapon.weaponImage;

            _uiManager.PreventPauseMenuLoading = true;
            _uiManager.PreventPauseMenuStack.Push(true);
            
            _pd.time = 0;
            _pd.Play();

            SlowMotionManager.Instance.Enable(slowMotionData);

            // Unscaled wait for the timeline's duration in seconds, so slow motion does not
            // lengthen it.
            yield return new WaitForSecondsRealtime((float)_pd.duration);

            SlowMotionManager.Instance.Disable();

            _uiManager.PreventPauseMenuLoading = false;
            if (_uiManager.PreventPauseMenuStack.Count > 0)
                _uiManager.PreventPauseMenuStack.Pop();

            // Shown after every unlock, whichever weapon it was.
            _shotgunUnlockedMessageCtrl.Show();
        }
    }
}
