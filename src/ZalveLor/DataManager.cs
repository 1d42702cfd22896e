/*
 * Keeps the player's settings as a SettingsData of strings, loaded from SaveGameManager in Awake
 * and written back through SaveSettings. Each field pairs with a key and a default under PATH.
 * LoadSettings builds a fresh object from storage, SaveSettings copies a given object into
 * currentSettings and then writes every field, and ResetSettings writes the defaults straight to
 * storage. Instance is the shared access point through which other code reaches currentSettings.
 */
using System;
using UnityEngine;
using ZalveLor;
using ZalveLor.SaveGame;

namespace ZalveLor
{
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Every value is kept as the stored string, e.g. masterVolume defaults to "5"; parsing is left
    /// to readers such as SettingsManager.
    /// </summary>
    [Serializable]
    public class SettingsData
    {
        public string resolution;
        public string motionBlur;
        public string vsync;
        public string masterVolume;
        public string musicVolume;
        public string sfxVolume;
        public string voiceVolume;
        public string quality;
        public string language;
        public string retroFilter;

        public override string ToString() {
            return "[" +
                   $"resolution: {resolution}" +
                   $", motionBlur: {motionBlur}" +
                   $", masterVolume: {masterVolume}" +
                   $", musicVolume: {musicVolume}" +
                   $", sfxVolume: {sfxVolume}" +
                   $", voiceVolume: {voiceVolume}" +
                   $", quality: {quality}" +
                   $", language: {language}" +
                   $", retroFilter: {retroFilter}" +
                   "]";
        }

    }

    /// <summary>
    /// Only this class's Awake assigns it, through the private setter.
    /// </summary>
    public static DataManager Instance
    {
        get { return mInstance; }

        private set { mInstance = value; }
    }

    public SettingsData currentSettings;

    /// <summary>
    /// Per object, not static: each DataManager sets Instance to itself on its first Awake.
    /// </summary>
    private bool _awoken = false;

    private void Awake()
    {
        if (!_awoken)
        {
            _awoken = true;
            Instance = this;
        }

        // Runs on every Awake, outside the guard, so currentSettings reflects storage at wake
        // time.
        currentSettings = LoadSettings();
    }
    
    
    /// <summary>
    /// Returns a new object on each call and leaves currentSettings unchanged. The default for
    /// resolution comes from ZalveLor.SettingsSaveIds.DefaultResolution. Inside namespace ZalveLor
    /// the plain name SettingsSaveIds would bind to that class, so the other keys, defaults and
    /// PATH are written with global:: to reach the top-level class.
    /// </summary>
    public SettingsData LoadSettings()
    {
        return new SettingsData()
        {
            resolution = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.RESOLUTION, ZalveLor.SettingsSaveIds.DefaultResolution, global::SettingsSaveIds.PATH),
            motionBlur = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.MOTION_BLUR, global::SettingsSaveIds.DefaultMotionBlur, global::SettingsSaveIds.PATH),
            vsync = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.VSYNC, global::SettingsSaveIds.DefaultVsync, global::SettingsSaveIds.PATH),
            masterVolume = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.MASTER_VOLUME, global::SettingsSaveIds.DefaultMasterVolume, global::SettingsSaveIds.PATH),
            musicVolume = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.MUSIC_VOLUME, global::SettingsSaveIds.DefaultMusicVolume, global::SettingsSaveIds.PATH),
            sfxVolume = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.SFX_VOLUME, global::SettingsSaveIds.DefaultSfxVolume, global::SettingsSaveIds.PATH),
            voiceVolume = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.VOICE_VOLUME, global::SettingsSaveIds.DefaultVoiceVolume, global::SettingsSaveIds.PATH),
            quality = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.QUALITY, global::SettingsSaveIds.DefaultQuality, global::SettingsSaveIds.PATH),
            language = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.LANGUAGE, global::SettingsSaveIds.DefaultLanguage, global::SettingsSaveIds.PATH),
            retroFilter = SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.RETRO_FILTER, global::SettingsSaveIds.DefaultRetroFilter, global::SettingsSaveIds.PATH),
        };
    }

    /// <summary>
    /// Copies field by field instead of replacing the reference, so code holding currentSettings
    /// keeps seeing the same object; passing currentSettings itself makes the copy a no-op and only
    /// writes it out.
    /// </summary>
    public void SaveSettings(SettingsData data) {
        currentSettings.resolution = data.resolution;
        currentSettings.motionBlur = data.motionBlur;
        currentSettings.vsync = data.vsync;
        currentSettings.language   = data.language;
        currentSettings.masterVolume = data.masterVolume;
        currentSettings.musicVolume = data.musicVolume;
        currentSettings.sfxVolume = data.sfxVolume;
        currentSettings.voiceVolume = data.voiceVolume;
        currentSettings.quality = data.quality;
        currentSettings.retroFilter = data.retroFilter;

        // Storage is written from currentSettings after the copy, so the values saved are the ones
        // just copied in.
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.RESOLUTION, currentSettings.resolution, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.MOTION_BLUR, currentSettings.motionBlur, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.VSYNC, currentSettings.vsync, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.MASTER_VOLUME, currentSettings.masterVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.MUSIC_VOLUME, currentSettings.musicVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.SFX_VOLUME, currentSettings.sfxVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.VOICE_VOLUME, currentSettings.voiceVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.QUALITY, currentSettings.quality, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.LANGUAGE, currentSettings.language, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.RETRO_FILTER, currentSettings.retroFilter, global::SettingsSaveIds.PATH);
    }

    /// <summary>
    /// Persists whatever callers have changed directly on currentSettings.
    /// </summary>
    public void SaveSettings() {
        SaveSettings(currentSettings);
    }

    /// <summary>
    /// Uses the same default sources as LoadSettings, including the ZalveLor one for resolution.
    /// </summary>
    public void ResetSettings() {
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.RESOLUTION, ZalveLor.SettingsSaveIds.DefaultResolution, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.MOTION_BLUR, global::SettingsSaveIds.DefaultMotionBlur, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.VSYNC, global::SettingsSaveIds.DefaultVsync, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.MASTER_VOLUME, global::SettingsSaveIds.DefaultMasterVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.MUSIC_VOLUME, global::SettingsSaveIds.DefaultMusicVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.SFX_VOLUME, global::SettingsSaveIds.DefaultSfxVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.VOICE_VOLUME, global::SettingsSaveIds.DefaultVoiceVolume, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.QUALITY, global::SettingsSaveIds.DefaultQuality, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.LANGUAGE, global::SettingsSaveIds.DefaultLanguage, global::SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(global::SettingsSaveIds.RETRO_FILTER, global::SettingsSaveIds.DefaultRetroFilter, global::SettingsSaveIds.PATH);
    }
}
}
