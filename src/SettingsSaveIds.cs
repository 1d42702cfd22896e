/// <summary>
/// Pairs each game setting's storage key with its default, all as strings, plus PATH, which callers
/// pass as the path argument to SaveGameManager with every key. DataManager and SettingsManager
/// read each key together with its default. SettingsManager splits DefaultResolution on 'x' into
/// width and height and compares the Yes/No values against "Yes".
/// </summary>
public static class SettingsSaveIds
{
    public static readonly string DefaultResolution = "1280x720";
    public const string DefaultMotionBlur = "Yes";
    public const string DefaultVsync = "No";
    public const string DefaultMasterVolume = "5";
    public const string DefaultMusicVolume = "8";
    public const string DefaultSfxVolume = "4";
    public const string DefaultVoiceVolume = "10";
    public const string DefaultQuality = "High";
    public const string DefaultLanguage = "English";
    public const string DefaultRetroFilter = "Yes";

    public const string PATH = "Settings/";
    public const string RESOLUTION = "Setting_Resolution";
    public const string MOTION_BLUR = "Setting_MotionBlur";
    public const string VSYNC = "Setting_Vsync";
    public const string MASTER_VOLUME = "Setting_MasterVolume";
    public const string MUSIC_VOLUME = "Setting_MusicVolume";
    public const string SFX_VOLUME = "Setting_SfxVolume";
    public const string VOICE_VOLUME = "Setting_VoiceVolume";
    public const string LANGUAGE = "Setting_Language";
    public const string QUALITY = "Setting_Quality";
    public const string RETRO_FILTER = "Setting_RetroFilter";
}
