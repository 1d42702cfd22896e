// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles are simulated; settings and the play state are kept, timed on Time.time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        float playStart;
        float aliveUntil = float.NegativeInfinity;

        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        float startLifetime = 5f;
        bool colorOverLifetimeEnabled;
        MinMaxGradient colorOverLifetimeColor = new MinMaxGradient(Color.white);

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        // Emits for duration seconds (for ever when looping), until Stop.
        public bool isPlaying
        {
            get { return playing && (loop || Time.time < playStart + duration); }
        }

        public void Play()
        {
            if (isPlaying)
                return;
            playing = true;
            playStart = Time.time;
        }

        // Emission ends; the particles already out live on for their lifetime.
        public void Stop()
        {
            if (isPlaying)
                aliveUntil = Time.time + startLifetime;
            playing = false;
        }

        public bool IsAlive()
        {
            if (isPlaying)
                return true;
            float end = playing ? playStart + duration + startLifetime : aliveUntil;
            return Time.time < end;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            public bool playOnAwake
            {
                get { return system.playOnAwake; }
                set { system.playOnAwake = value; }
            }

            public float startLifetimeMultiplier
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.colorOverLifetimeEnabled; }
                set { system.colorOverLifetimeEnabled = value; }
            }

            public MinMaxGradient color
            {
                get { return system.colorOverLifetimeColor; }
                set { system.colorOverLifetimeColor = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color)
            {
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                color = Color.white;
                this.gradient = gradient;
            }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient(gradient);
            }
        }
    }
}
