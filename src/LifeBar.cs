/*
 * Keeps a player's health bar in step with LifeChanged events. On enable it finds the player, sets
 * both filled images to life / MaxLife and subscribes. On each change the main bar jumps to the
 * new fraction. The optional loss bar snaps up on a gain; on a loss it waits timeBeforeShrink and
 * then shrinks frame by frame until it meets the main bar. Animator triggers and a gain animation
 * play when they are present.
 */
using ZalveLor;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LifeBar : MonoBehaviour
{
    public float timeBeforeShrink = 0.8f;

    [HideInInspector]
    public PlayerController player;
    
    /// <summary>
    /// True takes the PlayerController from a parent; false looks it up by playerIndex.
    /// </summary>
    public bool playerIsParent;
    
    public int playerIndex;

    public Image lifeBar;
    public Image lossLifeBar;

    /// <summary>
    /// Fraction of the whole bar that the loss bar loses per frame; 0.01 takes about 100 frames to
    /// drain a full bar.
    /// </summary>
    [Range(0, 1)]
    public float shrinkRate;

    /// <summary>
    /// Captured in OnEnable, so later changes to maxLife are seen only after the component is
    /// re-enabled.
    /// </summary>
    public float MaxLife { get; set; }

    public ZalveLor.AnimatedImageCtrl lifeGainAnimation;

    private Coroutine _lossShrinker;
    private float _decreaseRatePercent;

    private Animator _animator;

    void OnEnable()
    {
        player = playerIsParent ? GetComponentInParent<PlayerController>() : Utilities.GetPlayableCharacterByIndex(playerIndex);
        _animator = GetComponent<Animator>();

        MaxLife = player != null ? player.maxLife : 0;

        if (lossLifeBar != null)
        {
            _decreaseRatePercent = 1 * shrinkRate;
        }

        // Filled horizontal images let fillAmount control the visible width.
        lifeBar.type = Image.Type.Filled;
        lifeBar.fillMethod = Image.FillMethod.Horizontal;

        if (lossLifeBar != null)
        {
            lossLifeBar.type = Image.Type.Filled;
            lossLifeBar.fillMethod = Image.FillMethod.Horizontal;
        }

        // Without a player, the bars keep their current fill and no handler is added.
        if (player == null)
            return;

        // For example, life 30 with MaxLife 120 gives 0.25.
        lifeBar.fillAmount = player.life / MaxLife;

        if (lossLifeBar != null)
        {
            lossLifeBar.fillAmount = lifeBar.fillAmount;
        }

        player.LifeChanged += OnPlayerLifeChanged;

    }

    void OnDisable()
    {
        if (player == null)
            return;

        player.LifeChanged -= OnPlayerLifeChanged;
    }

    private void OnPlayerLifeChanged(object sender, LifeChangedEventArgs e)
    {

        if (e.player == null)
            return;

        UpdateLife(e);
  
        if (_animator != null)
        {

            var triggerName = e.isGain ? "LifeIncreased" : "LifeDecreased";

            _animator.SetTrigger(triggerName);
        }

        if (e.isGain && lifeGainAnimation != null)
        {
            lifeGainAnimation.PlayOnce();     
        }

    }

    private void UpdateLife(LifeChangedEventArgs e)
    {
        lifeBar.fillAmount = player.life / MaxLife;

        if (lossLifeBar != null)
        {
            if (e.isGain)
            {
                // A gain cancels any pending shrink, so the loss bar sits exactly on the main bar.
                if (_lossShrinker != null)
                {
                    StopCoroutine(_lossShrinker);
                }

                lossLifeBar.fillAmount = lifeBar.fillAmount;
            }
            else
            {
                // Every new hit restarts the delay, so the loss bar waits timeBeforeShrink after
                // the last hit before it moves.
                if (_lossShrinker != null)
                {
                    StopCoroutine(_lossShrinker);
                }

                _lossShrinker = StartCoroutine(UpdateLossBar(e));
            }
        }
    }

    private IEnumerator UpdateGainbar(LifeChangedEventArgs e)
    {
        var gainSizeDelta = lossLifeBar.rectTransform.sizeDelta;

        gainSizeDelta.x = lifeBar.rectTransform.sizeDelta.x;

        lossLifeBar.rectTransform.sizeDelta = gainSizeDelta;

        yield return null;
    }

    private IEnumerator UpdateLossBar(LifeChangedEventArgs e)
    {
        yield return new WaitForSeconds(timeBeforeShrink);

        while (lossLifeBar.fillAmount > lifeBar.fillAmount)
        {
            lossLifeBar.fillAmount -= _decreaseRatePercent;
            yield return null;
        }

        // Snaps away the overshoot: from 0.5 toward 0.42 at 0.05 per frame, the bar reaches 0.45
        // and then 0.40, and is set back to 0.42.
        lossLifeBar.fillAmount = lifeBar.fillAmount;
    }

}
