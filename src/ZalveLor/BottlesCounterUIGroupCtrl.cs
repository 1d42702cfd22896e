/*
 * Keeps a row of bottle indicators in step with one player's heal controller. On enable it finds
 * the player by index, subscribes to the bottle-list event and builds the row. Each event rebuilds
 * the row from scratch: it destroys the old indicators and instantiates one prefab per full bottle
 * and one per empty bottle. A gain also fires the Bounce trigger on the Animator, if there is one.
 */
using UnityEngine;

namespace ZalveLor
{
    public class BottlesCounterUIGroupCtrl : BaseBehaviour
    {
            public int targetPlayerIndex;
            public GameObject bottleIndicatorPrefab;

            PlayerController _targetPlayer;
            Animator _animator;
            HealCtrl _healCtrl;

            void OnEnable()
            {
                _targetPlayer = Utilities.GetPlayableCharacterByIndex(targetPlayerIndex);
                _animator = GetComponent<Animator>();
                _healCtrl = _targetPlayer.GetComponentInChildren<HealCtrl>();
                
                _healCtrl.BottlesListChanged += OnBottlesListChanged;
                RefreshBottlesList(false);
            }

            
            void OnDisable()
            {
                // Unsubscribes through the player's HealCtrl property, so the handler is removed
                // only if that property returns the same instance that OnEnable subscribed to.
                _targetPlayer.HealCtrl.BottlesListChanged -= OnBottlesListChanged;
            }

            void OnBottlesListChanged(object sender, HealCtrl.BottlesListChangedEventArgs e)
            {
                RefreshBottlesList(e.IsGain());
            }

            /// <summary>
            /// isGain only decides whether the bounce animation plays; the rebuild is the same
            /// either way.
            /// </summary>
            public void RefreshBottlesList(bool isGain)
            {
                var oldIndicators = GetComponentsInChildren<BottleUIIndicatorCtrl>();
                foreach (BottleUIIndicatorCtrl indicatorCtrl in oldIndicators)
                {
                    // Destroy is deferred to the end of the frame, so these objects stay children
                    // for now. They are not counted again because the array was taken before any
                    // new indicators were added.
                    Destroy(indicatorCtrl.gameObject);
                }

                for (int i = 0; i < _healCtrl.FullBottles; i++)
                {
                    var instance = Instantiate(bottleIndicatorPrefab, transform);
                    instance.transform.localScale = Vector3.one;
                    // Full bottles go to the front and empty ones to the back, so full indicators
                    // always come before empty ones. For example, 2 full and 1 empty gives full,
                    // full, empty.
                    instance.transform.SetAsFirstSibling();
                    BottleUIIndicatorCtrl ctrl = instance.GetComponent<BottleUIIndicatorCtrl>();
                    ctrl.Construct(false);
                }

                for (int i = 0; i < _healCtrl.EmptyBottles; i++)
                {
                    var instance = Instantiate(bottleIndicatorPrefab, transform);
                    instance.transform.localScale = Vector3.one;
                    instance.transform.SetAsLastSibling();
                    BottleUIIndicatorCtrl ctrl = instance.GetComponent<BottleUIIndicatorCtrl>();
                    ctrl.Construct(true);
                }

                // GetComponent returns null when there is no Animator, so a group without one
                // still rebuilds but does not animate.
                if (isGain && _animator != null)
                {
                    _animator.SetTrigger("Bounce");
                }
            }
    }
}
