/*
 * Applies stored settings to the running game: Awake sets motion blur, language, retro filter and
 * vsync, and further private setters handle resolution, quality level and mixer volumes. Each
 * setter reads its string from SaveGameManager with the global SettingsSaveIds key, default and
 * PATH, then turns it into the engine call it needs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using ZalveLor;
using ZalveLor.Localization;
using ZalveLor.SaveGame;

namespace ZalveLor
{
public class SettingsManager : BaseBehaviour
{
    public AudioMixer mixer;
    private List<string> _qualitySettingsNames;
    private LocalizationManager _lm;

    private void Awake() {
        _lm = FindObjectOfType<LocalizationManager>();
        _qualitySettingsNames = QualitySettings.names.ToList<string>();

        SetMotionBlur();
        SetLanguage();
        SetRetroFilter();
        SetVsync();
    }

    private void SetMotionBlur()
    {

        string strValue = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.MOTION_BLUR, global::SettingsSaveIds.DefaultMotionBlur, global::SettingsSaveIds.PATH);
        AmplifyMotionEffect[] objects = FindObjectsOfType<AmplifyMotionEffect>();

        // Only the exact string "Yes" enables the effect; any other value disables every
        // AmplifyMotionEffect found.
        bool value = strValue == "Yes";

        foreach (AmplifyMotionEffect obj in objects)
        {
            obj.enabled = value;
        }
    }

    private void SetResolution()
    {

         var value = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.RESOLUTION, global::SettingsSaveIds.DefaultResolution, global::SettingsSaveIds.PATH);

         // Expects width x height, e.g. "1280x720" gives 1280 and 720. A value without 'x' fails
         // on tmp[1], a non-numeric part fails in int.Parse, and the result is applied full
         // screen.
         string[] tmp = value.Split('x');

         int width = int.Parse(tmp[0]);
         int height = int.Parse(tmp[1]);

         Screen.SetResolution(width, height, true);
    }

    private void SetGraphicQuality()
    {
        var value = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.QUALITY, global::SettingsSaveIds.DefaultQuality, global::SettingsSaveIds.PATH);
        // The level is the index of the saved name in QualitySettings.names, cached in Awake;
        // IndexOf gives -1 for a name not in that list.
        QualitySettings.SetQualityLevel(_qualitySettingsNames.IndexOf(value));
    }

    private void SetMasterVolume()
    {
        var strValue = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.MASTER_VOLUME, global::SettingsSaveIds.DefaultMasterVolume, global::SettingsSaveIds.PATH);
        var value = float.Parse(strValue);
        ChangeMixerChannelVolume("Master", value);
    }

    private void SetMusicVolume()
    {
        var strValue = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.MUSIC_VOLUME, global::SettingsSaveIds.DefaultMusicVolume, global::SettingsSaveIds.PATH);
        var value = float.Parse(strValue);
       
        ChangeMixerChannelVolume("Music", value);
        
    }

    private void SetSfxVolume()
    {
        var strValue = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.SFX_VOLUME, global::SettingsSaveIds.DefaultSfxVolume, global::SettingsSaveIds.PATH);
        var value = float.Parse(strValue);
        ChangeMixerChannelVolume("SFX", value);
    }

    private void ChangeMixerChannelVolume(string channelName, float v)
    {
        float step = v ;
        // A step v becomes v/10 on a linear scale, then decibels. For example, 5 gives
        // 20·log10(0.5) ≈ −6 dB and 10 gives 0 dB. 0 is replaced by 0.0001, giving −80 dB instead
        // of log10(0), which is negative infinity.
        float valueDb = System.Math.Abs(step) < float.Epsilon ? 0.0001f : step / 10 ;
        // SetFloat returns false when the mixer has no exposed parameter of that name.
        bool success = mixer.SetFloat(channelName, 20.0f * Mathf.Log10(valueDb));
        if (!success)
        {
            Debug.LogError("Error editing Master parameter in mixer.");
        }
    }

    private void SetLanguage()
    {
        var strValue = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.LANGUAGE, global::SettingsSaveIds.DefaultLanguage, global::SettingsSaveIds.PATH);
        Language lang;
        try {
            // Enum.Parse matches Language member names case-sensitively; a string that does not
            // match logs an error and leaves the current language as it is.
            lang = (Language) System.Enum.Parse(typeof(Language), strValue);
        }
        catch {
            Debug.LogError($"Cannot load language {strValue}");
            return;
        }
        
        _lm.CurrentLanguage = lang;
    }

    private void SetRetroFilter()
    {
        PostProcessingManager ppm = FindObjectOfType<PostProcessingManager>();

        // Without a PostProcessingManager in the scene, the stored retro value is not read or
        // applied.
        if (ppm)
        {
            var strValue = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.RETRO_FILTER, global::SettingsSaveIds.DefaultRetroFilter, global::SettingsSaveIds.PATH);
            ppm.ApplyCameraEffect("Retro", strValue == "Yes");
        }
    }

    private void SetVsync() {
        // A vSyncCount of 0 turns vertical sync off.
        QualitySettings.vSyncCount = 0;
      
    }

}
}
