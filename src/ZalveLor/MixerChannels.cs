/*
 * String constants naming audio mixer channels and parameters, so callers share one spelling.
 */
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    public class MixerChannels
    {
        public const string MASTER = "Master";
        public const string MUSIC = "Music";
        public const string SFX = "SFX";
        public const string VOICE = "Voice";

        /// <summary>
        /// Pitch parameter names for the music and master channels.
        /// </summary>
        public const string MUSIC_PITCH = "MusicPitch";
        public const string MASTER_PITCH = "MasterPitch";

        /// <summary>
        /// Low-pass cutoff names: a shared one plus music, SFX and ambiance ones.
        /// </summary>
        public const string LOWPASS_CUTOFF = "LowpassCutoff";
        public const string MUSIC_LOWPASS_CUTOFF = "MusicLowpassCutoff";
        public const string SFX_LOWPASS_CUTOFF = "SfxLowpassCutoff";
        public const string AMBIANCE_LOWPASS_CUTOFF = "AmbianceLowpassCutoff";
    }
}
