/*
 * Names and default values for stored settings; every default is a string, including the numeric
 * volumes and the Yes/No toggles.
 */
using System.Linq;

namespace ZalveLor
{
    public class SettingsSaveIds
    {
        /// <summary>
        /// Recomputed on each read from the last entry of Screen.resolutions and formatted like
        /// 1920x1080; Last throws if the array is empty.
        /// </summary>
        public static string DefaultResolution => $"{UnityEngine.Screen.resolutions.Last().width}x{UnityEngine.Screen.resolutions.Last().height}";

        /// <summary>
        /// Each *PrefName key pairs with the Default* constant of the same setting, except
        /// Resolution, which takes its default from DefaultResolution.
        /// </summary>
        public const string ResolutionPrefName = "Setting_Resolution";
        public const string MotionBlurPrefName = "Setting_MotionBlur";
        public const string VsyncPrefName = "Setting_Vsync";
        public const string MasterVolumePrefName = "Setting_MasterVolume";
        public const string MusicVolumePrefName = "Setting_MusicVolume";
        public const string SfxVolumePrefName = "Setting_SfxVolume";
        public const string VoiceVolumePrefName = "Setting_VoiceVolume";
        public const string QualityPrefName = "Setting_Quality";
        public const string LanguagePrefName = "Setting_Language";
        public const string RetroFilterPrefName = "Setting_RetroFilter";

        public const string DefaultMotionBlur = "Yes";
        public const string DefaultVsync = "No";
        public const string DefaultMasterVolume = "5";
        public const string DefaultMusicVolume = "8";
        public const string DefaultSfxVolume = "4";
        public const string DefaultVoiceVolume = "10";
        public const string DefaultQuality = "High";
        public const string DefaultLanguage = "English";
        public const string DefaultRetroFilter = "Yes";

        public const string SettingsSlotName = "Settings/";
    }
}
