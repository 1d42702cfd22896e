/*
 * Applies saved settings on entering the state and then finishes. It reads the quality level names
 * once, then sets screen resolution, quality level, master, music and effects volume, the retro
 * camera filter and vsync. Every saved value is read from SaveGameManager under "Settings/", with
 * a default used when nothing is stored.
 */
using System.Collections.Generic;
using System.Linq;
using ZalveLor.SaveGame;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveLor
{
    public class LoadGameSettings : FsmStateAction
    {
        public AudioMixer mixer;
        
        private List<string> _qualitySettingsNames;
        
        public override void OnEnter()
        {
            // Cached so SetGraphicQuality can turn a saved quality name into its level index.
            _qualitySettingsNames = QualitySettings.names.ToList();
            SetResolution();
            SetMotionBlur();
            SetGraphicQuality();
            SetMasterVolume();
            SetMusicVolume();
            SetSfxVolume();
            SetRetroFilter();
            SetVsync();
            this.Finish();
        }

        private void SetResolution()
        {
            string resolution = SaveGameManager.LoadStringIdentifier("Setting_Resolution",
                SettingsSaveIds.DefaultResolution, "Settings/");
            // The saved value reads "WIDTHxHEIGHT", for instance "1920x1080", or carries the options
            // page's " @60HZ" after it.
            string[] res = resolution.Split('@')[0].Trim().Split('x');
            // Trim drops the space before '@', so "1280x720 @60HZ" yields width 1280 and height
            // 720.
            int width = int.Parse(res[0]);
            int height = int.Parse(res[1]);
            // The third argument requests fullscreen.
            Screen.SetResolution(width, height, true);
        }

        private void SetMotionBlur()
        {
        }

        private void SetGraphicQuality()
        {
            string quality =
                SaveGameManager.LoadStringIdentifier("Setting_Quality", "High", "Settings/");
            
            // The saved name is looked up among the project's quality names; for example, the
            // third name gives level 2.
            QualitySettings.SetQualityLevel(_qualitySettingsNames.IndexOf(quality));
        }

        private void SetMasterVolume()
        {
            string volume = SaveGameManager.LoadStringIdentifier("Setting_MasterVolume", "5",
                "Settings/");
            // ChangeMixerChannelVolume treats 10 as full level, so the defaults 5, 8 and 4 sit
            // below full volume.
            float value = float.Parse(volume);
            ChangeMixerChannelVolume("Master", value);
        }

        private void SetMusicVolume()
        {
            string volume = SaveGameManager.LoadStringIdentifier("Setting_MusicVolume", 
                "8", "Settings/");
            float value = float.Parse(volume);
            ChangeMixerChannelVolume("Music", value);
        }
        
        private void SetSfxVolume()
        {
            string volume = SaveGameManager.LoadStringIdentifier("Setting_SfxVolume", "4", 
                "Settings/");
            float value = float.Parse(volume);
            ChangeMixerChannelVolume("SFX", value);
        }

        private void SetRetroFilter()
        {
            var pp = Object.FindObjectOfType<PostProcessingManager>();
            // The filter step is skipped when the scene has no PostProcessingManager.
            if (pp)
            {
                var tv_vision = SaveGameManager.LoadStringIdentifier("Setting_RetroFilter", "Yes",
                    "Settings/");
                // Only the exact text "Yes" turns the filter on.
                pp.ApplyCameraEffect("Retro", tv_vision == "Yes", true);
            }
        }

        private void SetLanguage()
        {
            
        }

        private void SetVsync()
        {
            // Vsync is set to one, syncing every vertical blank, and is not read from saved
            // settings.
            QualitySettings.vSyncCount = 1;
        }

        private void ChangeMixerChannelVolume(string channelName, float v)
        {
            float volume = v;
            // Converts the level to decibels as 20·log10(v/10): 5 gives about -6 dB and 10 gives 0
            // dB. Zero is replaced by 0.0001, which gives -80 dB and avoids the log of zero.
            float convert = volume == 0f ? 0.0001f : volume / 10.0f;
            bool resultOk = mixer.SetFloat(channelName, 20.0f * Mathf.Log10(convert));
            if (!resultOk)
            {
                Debug.LogError("Error editing Master parameter in mixer.");
            }
        }
    }
}
