using System;
using UnityEngine;
using ZalveLor;
using ZalveLor.SaveGame;

namespace ZalveLor
{
/// <summary>
/// Holds the settings as strings mirrored in the save store under SettingsSaveIds.PATH.
/// </summary>
public class DataManager : Singleton<DataManager>
{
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

    public static DataManager Instance
    {
        get { return mInstance; }

        private set { mInstance = value; }
    }

    public SettingsData currentSettings;

    private bool _awoken = false;

    private void Awake()
    {
        // Instance is set by the first Awake only; any later instance still loads its own copy of
        // the settings.
        if (!_awoken)
        {
            _awoken = true;
            Instance = this;
        }

        // Missing keys fall back to the SettingsSaveIds defaults, so currentSettings is always
        // fully populated.
        currentSettings = LoadSettings();
    }
    
    
    /// <summary>
    /// Builds a new object each call; it does not replace currentSettings.
    /// </summary>
    public SettingsData LoadSettings()
    {
        return new SettingsData()
        {
            resolution = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.RESOLUTION, SettingsSaveIds.DefaultResolution, SettingsSaveIds.PATH),
            motionBlur = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.MOTION_BLUR, SettingsSaveIds.DefaultMotionBlur, SettingsSaveIds.PATH),
            vsync = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.VSYNC, SettingsSaveIds.DefaultVsync, SettingsSaveIds.PATH),
            masterVolume = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.MASTER_VOLUME, SettingsSaveIds.DefaultMasterVolume, SettingsSaveIds.PATH),
            musicVolume = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.MUSIC_VOLUME, SettingsSaveIds.DefaultMusicVolume, SettingsSaveIds.PATH),
            sfxVolume = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.SFX_VOLUME, SettingsSaveIds.DefaultSfxVolume, SettingsSaveIds.PATH),
            voiceVolume = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.VOICE_VOLUME, SettingsSaveIds.DefaultVoiceVolume, SettingsSaveIds.PATH),
            quality = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.QUALITY, SettingsSaveIds.DefaultQuality, SettingsSaveIds.PATH),
            language = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.LANGUAGE, SettingsSaveIds.DefaultLanguage, SettingsSaveIds.PATH),
            retroFilter = SaveGameManager.LoadStringIdentifier(SettingsSaveIds.RETRO_FILTER, SettingsSaveIds.DefaultRetroFilter, SettingsSaveIds.PATH),
        };
    }

    /// <summary>
    /// Copies field by field into currentSettings, so the caller's object is not kept.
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

        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.RESOLUTION, currentSettings.resolution, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.MOTION_BLUR, currentSettings.motionBlur, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.VSYNC, currentSettings.vsync, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.MASTER_VOLUME, currentSettings.masterVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.MUSIC_VOLUME, currentSettings.musicVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.SFX_VOLUME, currentSettings.sfxVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.VOICE_VOLUME, currentSettings.voiceVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.QUALITY, currentSettings.quality, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.LANGUAGE, currentSettings.language, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.RETRO_FILTER, currentSettings.retroFilter, SettingsSaveIds.PATH);
    }

    public void SaveSettings() {
        // Passing currentSettings to itself makes the copy step a no-op, so this only writes to
        // storage.
        SaveSettings(currentSettings);
    }

    /// <summary>
    /// Writes defaults to storage only; currentSettings keeps its old values until LoadSettings is
    /// called again.
    /// </summary>
    public void ResetSettings() {
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.RESOLUTION, SettingsSaveIds.DefaultResolution, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.MOTION_BLUR, SettingsSaveIds.DefaultMotionBlur, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.VSYNC, SettingsSaveIds.DefaultVsync, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.MASTER_VOLUME, SettingsSaveIds.DefaultMasterVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.MUSIC_VOLUME, SettingsSaveIds.DefaultMusicVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.SFX_VOLUME, SettingsSaveIds.DefaultSfxVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.VOICE_VOLUME, SettingsSaveIds.DefaultVoiceVolume, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.QUALITY, SettingsSaveIds.DefaultQuality, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.LANGUAGE, SettingsSaveIds.DefaultLanguage, SettingsSaveIds.PATH);
        SaveGameManager.SaveStringIdentifier(SettingsSaveIds.RETRO_FILTER, SettingsSaveIds.DefaultRetroFilter, SettingsSaveIds.PATH);
    }
}
}
