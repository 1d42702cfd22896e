/*
 * Drives one player's rage bar on the HUD. Awake resolves the player from playerIndex and gives
 * the bar image its own material copy. OnEnable measures the bar widths, looks up the player's
 * combo and adrenaline components, places the rage limit indicator and subscribes to the lock-mode
 * events, which OnDisable removes again. Each frame Update copies the rage ratio into the bar and
 * the gain animation image and sets the emission colour by raging state, while the two lock-mode
 * handlers toggle the counter text, the bar tint and the looping animation between them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZalveLor;
using TMPro;

public class RageBarController : BaseBehaviour
{
    /// <summary>
    /// Cached shader property ID, so every read or write of the emission colour skips a string
    /// lookup.
    /// </summary>
    private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

    [HideInInspector]
    public PlayerController playerController;
    public int playerIndex;
    public Image rageBarImage;
    public Image rageBarHolder;
    public Image rageIndicator;
    public TextMeshProUGUI lockModeCounter;
    public AnimatedImageCtrl lockModeAnimation;
    public AnimatedImageCtrl gainAnimation;

    public Color toColor;
    public Color fromColor;
    public float duration;
    public float minLerp;
    public float maxLerp;

    /// <summary>
    /// Read from sizeDelta each time the component is enabled; these are the full-bar lengths used
    /// to place the rage limit indicator.
    /// </summary>
    private float maxWidth;
    private float maxHolderWidth;

    private float indicatorSign;
    /// <summary>
    /// Set by OnLockModeEnabled and cleared by OnLockModeDisabled; while true, Update refreshes the
    /// lock counter text every frame.
    /// </summary>
    private bool _canUpdateLockTimer;

    private ComboController _comboController;
    private AdrenalineCtrl _adrenalineCtrl;

    private bool changed = false;
    
    void Awake()
    {
        playerController = Utilities.GetPlayableCharacterByIndex(playerIndex);

        // Each bar gets its own copy of the material so its emission tint stays local.
        rageBarImage.material = Instantiate(rageBarImage.material);

        lockModeCounter.gameObject.SetActive(false);
    }
    
    void OnEnable()
    {
        maxWidth = rageBarImage.rectTransform.sizeDelta.x;
        maxHolderWidth = rageBarHolder.rectTransform.sizeDelta.x;
        
        // Without a player the combo and adrenaline references stay null, and Update returns early
        // on the same playerController check.
        if (playerController != null)
        {
            _comboController = playerController.GetComponentInChildren<ComboController>();
            _adrenalineCtrl = playerController.GetComponentInChildren<AdrenalineCtrl>();
            SetRageLimitIndicator();

            // Lock mode events are only hooked up when a player was found.
            _comboController.LockModeEnabled += OnLockModeEnabled;
            _comboController.LockModeDisabled += OnLockModeDisabled;
        }
    }

    private void OnDisable()
    {
        // Also covers the case where OnEnable found no player and never subscribed.
        if (_comboController == null)
            return;
        _comboController.LockModeEnabled -= OnLockModeEnabled;
        _comboController.LockModeDisabled -= OnLockModeDisabled;
    }

    private void OnLockModeEnabled(object sender, System.EventArgs e)
    {
        _canUpdateLockTimer = true;
        lockModeCounter.gameObject.SetActive(true);
        lockModeCounter.text = _adrenalineCtrl.currentLockModeCounter.ToString();
        rageBarImage.color = Color.red;
        lockModeAnimation.Play();
    }
    
    private void OnLockModeDisabled(object sender, System.EventArgs e)
    {
        _canUpdateLockTimer = false;
        lockModeCounter.gameObject.SetActive(false);
        rageBarImage.color = Color.white;
        lockModeAnimation.Stop();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (playerController == null)
        {
            return;
        }

        var rage = _comboController.rageLevel;
        var maxRage = _comboController.maxRage;

        // The bar shows the fraction rage / maxRage, and the gain animation image is kept at the
        // same fill so both layers line up.
        rageBarImage.fillAmount = rage / maxRage;
        gainAnimation.targetImage.fillAmount = rageBarImage.fillAmount;
        
        // Emission is rewritten every frame, so the tint follows the Raging flag directly with no
        // transition state of its own.
        if(_comboController.Raging)
            ChangeBarEmission();
        else
            ResetBarEmission();
        
        if(_canUpdateLockTimer)
            lockModeCounter.text = _adrenalineCtrl.currentLockModeCounter.ToString();
    }

    private void ResetBarEmission()
    {
        // The material was swapped for this bar's own copy in Awake, so this tint stays on this bar.
        rageBarImage.material.SetColor(EmissionColor, fromColor);
    }

    private void ChangeBarEmission()
    {
        rageBarImage.material.SetColor(EmissionColor, toColor);
    }

    private void AnimateAlphaLerp()
    {
        var color = rageBarImage.material.GetColor(EmissionColor);
        // PingPong moves the alpha from 0 up to maxLerp and back as Time.time advances.
        var alpha = Mathf.PingPong(Time.time, maxLerp);
        
        color.a = alpha;
        
        var targetColor = color;
        
        rageBarImage.material.SetColor(EmissionColor, targetColor);
    }

    private IEnumerator AnimateAlpha()
    {
        var startColor = rageBarImage.material.GetColor(EmissionColor);
        var targetColor = toColor;
        targetColor.a = 1;
        // The colour moves linearly with elapsed time: with duration 0.5 and t at 0.25, it is
        // halfway between startColor and an opaque toColor.
        var colorOffset = targetColor - startColor;
        
        var t = 0f;
        while (t < duration)
        {
            var perc = t / duration;
            var color = startColor + colorOffset * perc;
            
            rageBarImage.material.SetColor(EmissionColor, color);

            yield return null;
            // Time advances after the yield, so the first frame uses the start colour; the
            // SetColor after the loop lands exactly on the target even when the last step passes
            // duration.
            t += Time.deltaTime;
        }
        
        rageBarImage.material.SetColor(EmissionColor, targetColor);
    }

    private float CalculateIndicatorX()
    {
        // Distance from the right end of the bar: with maxWidth 200 and barRagePercentage 0.25 the
        // result is 150.
        var rageIndicatorX = maxWidth - (maxWidth * _comboController.barRagePercentage);
        return rageIndicatorX;
    }

    private void SetRageLimitIndicator()
    {
        var anchoredPosition = rageIndicator.rectTransform.anchoredPosition;

        // Player 0 is measured back from the holder's far end and other players get a negative
        // offset: with maxHolderWidth 200 and barRagePercentage 0.25, player 0 gets x 150 and the
        // other -50; y is kept.
        rageIndicator.rectTransform.anchoredPosition = new Vector2(playerController.playerID == 0 ? maxHolderWidth - (_comboController.barRagePercentage * maxHolderWidth) : -(_comboController.barRagePercentage * maxHolderWidth), anchoredPosition.y);
    }
}
