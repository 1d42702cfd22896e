// Stand-in for UnityEngine.Video (Unity video): a VideoPlayer keeps its clip, frame and playing state and runs to the clip's end; no picture is made.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Seconds.</summary>
        public double length { get; set; }

        public double frameRate { get; set; } = 30.0;
    }

    /// <summary>Prepare completes at once. Playing time advances in real time each frame; at the clip's end playback stops.</summary>
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        static readonly List<VideoPlayer> players = new List<VideoPlayer>();
        VideoClip video;
        double time;
        bool prepared;

        public event EventHandler prepareCompleted;

        public bool isPlaying { get; private set; }

        public VideoClip clip
        {
            get { return video; }
            set
            {
                video = value;
                prepared = false;
                time = 0.0;
            }
        }

        double FrameRate
        {
            get { return video != null ? video.frameRate : 0.0; }
        }

        public long frame
        {
            get { return (long)(time * FrameRate); }
            set { time = FrameRate > 0.0 ? value / FrameRate : 0.0; }
        }

        public void Prepare()
        {
            prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (!prepared)
                Prepare();
            isPlaying = true;
            if (!players.Contains(this))
                players.Add(this);
            Engine.FrameStarting -= StepAll;
            Engine.FrameStarting += StepAll;
        }

        public void Stop()
        {
            isPlaying = false;
            prepared = false;
            time = 0.0;
        }

        static void StepAll()
        {
            foreach (var player in players.ToArray())
            {
                if (player == null)
                    players.Remove(player);
                else if (player.isPlaying && player.isActiveAndEnabled)
                    player.Step();
            }
        }

        void Step()
        {
            time += Time.unscaledDeltaTime;
            // At the clip's end this stub only clears isPlaying; Unity's VideoPlayer also raises
            // loopPointReached there.
            if (video != null && time >= video.length)
                isPlaying = false;
        }
    }
}
