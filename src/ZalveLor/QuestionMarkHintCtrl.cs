/*
 * Shows a hint message while the Blue character is inside this object's PlayerSensor, and hides it
 * when that character leaves. In Awake the object turns itself off unless every listed save flag
 * loads as true. With an empty list it stays on. The text is hintText for English. For other
 * languages it is the matching localized entry, and hintText is used if there is none.
 */
using ZalveLor.Localization;
using ZalveLor.Sensors;
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class QuestionMarkHintCtrl : BaseBehaviour
    {
        [TextArea]
        public string hintText;
        public LocalizedString[] localizedHintTexts;
        public SaveGameIdentifier[] boolActivationConditions;

        private PlayerSensor _sensor;
        private QuestionMarkHintMessageCtrl _hintCtrl;
        private LocalizationManager _lm;

        private void Awake()
        {
            _sensor = GetComponent<PlayerSensor>();
            _hintCtrl = FindObjectOfType<QuestionMarkHintMessageCtrl>();
            _lm = FindObjectOfType<LocalizationManager>();

            bool allConditionsSatisfied = true;
            foreach (SaveGameIdentifier id in boolActivationConditions)
            {
                // A flag that has never been saved loads as false, so it blocks the hint.
                bool condition = SaveGameManager.LoadIdentifier(id, false);
                if (!condition)
                {
                    allConditionsSatisfied = false;
                    break;
                }
            }
            
            if (!allConditionsSatisfied) gameObject.SetActive(false);
        }
        
        private void OnEnable()
        {
            _sensor.PlayerFound += OnPlayerFound;
            _sensor.PlayerLost += OnPlayerLost;
        }

        private void OnDisable()
        {
            _sensor.PlayerFound -= OnPlayerFound;
            _sensor.PlayerLost -= OnPlayerLost;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Other characters neither show nor hide the hint.
            if (e.player.character == PlayerController.Character.Blue)
            {
                string txt = hintText;
                if (_lm.CurrentLanguage != Language.English)
                {
                    foreach (LocalizedString ls in localizedHintTexts)
                    {
                        // There is no break, so when several entries match, the last one wins.
                        if (ls.language == _lm.CurrentLanguage) txt = ls.value;
                    }
                }
                
                _hintCtrl.DisplayHint(txt);
            }
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Blue)
            {
                _hintCtrl.HideHint();
            }
        }
    }
}
