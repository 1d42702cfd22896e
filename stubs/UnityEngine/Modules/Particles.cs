// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles are simulated; settings and the play state are kept, timed on Time.time.
// With the collision module on and collision messages sent, a playing system's particles fly along its forward
// (start speed x start lifetime) and stop at the first non-trigger collider: each frame that collider's object gets
// OnParticleCollision(system's object), and the system's object gets OnParticleCollision(collider's object).
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> played = new List<ParticleSystem>();

        bool playing;
        float playStart;
        float aliveUntil = float.NegativeInfinity;

        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        float startLifetime = 5f;
        float startSpeed = 5f;
        bool collisionEnabled;
        bool sendCollisionMessages;
        LayerMask collidesWith = new LayerMask { value = -1 };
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

        public CollisionModule collision
        {
            get { return new CollisionModule(this); }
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
            if (!played.Contains(this))
                played.Add(this);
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

        // Called by the frame loop after Update.
        internal static void SendCollisionMessages()
        {
            // Unity keeps reporting collisions for particles still flying after Stop; this stub
            // drops a system from the check as soon as isPlaying turns false.
            played.RemoveAll(ps => !ps || !ps.isPlaying);
            foreach (var ps in played.ToArray())
            {
                if (!ps.gameObject.activeInHierarchy || !ps.collisionEnabled || !ps.sendCollisionMessages)
                    continue;
                // Unity simulates each particle from the emitter's shape, but this stub uses one
                // ray along the transform's forward, as long as the farthest particle has flown.
                // For example, 2 s after Play with lifetime 5 and speed 5, the ray reaches 10
                // units, and from 5 s on it stays at 25.
                float travelled = Mathf.Min(Time.time - ps.playStart, ps.startLifetime) * ps.startSpeed;
                RaycastHit nearest = default(RaycastHit);
                foreach (var hit in Physics.RaycastAll(ps.transform.position, ps.transform.forward, travelled, ps.collidesWith))
                    if (!hit.collider.isTrigger && (nearest.collider == null || hit.distance < nearest.distance))
                        nearest = hit;
                if (nearest.collider == null)
                    continue;
                var other = nearest.collider.gameObject;
                // While the ray keeps hitting, both messages go out every frame. Unity sends them
                // only when a particle actually collides.
                ps.gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
                other.SendMessage("OnParticleCollision", ps.gameObject, SendMessageOptions.DontRequireReceiver);
            }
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

            public float startSpeedMultiplier
            {
                get { return system.startSpeed; }
                set { system.startSpeed = value; }
            }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem system;

            internal CollisionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.collisionEnabled; }
                set { system.collisionEnabled = value; }
            }

            public bool sendCollisionMessages
            {
                get { return system.sendCollisionMessages; }
                set { system.sendCollisionMessages = value; }
            }

            public LayerMask collidesWith
            {
                get { return system.collidesWith; }
                set { system.collidesWith = value; }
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
