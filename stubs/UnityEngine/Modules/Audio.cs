// Stand-in for UnityEngine audio components and clips (Unity engine): no sound is heard; playback state and position follow Time.unscaledTime.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds of sound; whoever loads or makes the clip sets it.
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        bool paused;
        float startOffset;
        float startClock;
        float heldTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float ClipLength
        {
            get { return clip != null ? clip.length : 0f; }
        }

        float Elapsed
        {
            get { return startOffset + (Time.unscaledTime - startClock) * Mathf.Abs(pitch); }
        }

        // True from Play until Stop or Pause, or until a clip that does not loop has run out.
        public bool isPlaying
        {
            get { return playing && !paused && (loop || Elapsed < ClipLength); }
        }

        // Playback position in seconds within the clip.
        public float time
        {
            get
            {
                if (!playing || paused)
                    return heldTime;
                float length = ClipLength;
                if (length <= 0f)
                    return 0f;
                return loop ? Elapsed % length : Mathf.Min(Elapsed, length);
            }
            set
            {
                heldTime = value;
                startOffset = value;
                startClock = Time.unscaledTime;
            }
        }

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            paused = false;
            startOffset = heldTime;
            startClock = Time.unscaledTime;
        }

        // A one-shot mixes over the source and changes none of its state.
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            heldTime = 0f;
        }

        public void Pause()
        {
            if (!playing || paused)
                return;
            heldTime = time;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            paused = false;
            startOffset = heldTime;
            startClock = Time.unscaledTime;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioReverbZone : Behaviour
    {
    }

    public class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; }
    }

    public enum AudioReverbPreset
    {
        Off = 0
    }
}
