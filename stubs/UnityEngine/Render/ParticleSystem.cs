// Stand-in for Unity's ParticleSystem: particles exist only when emitted; they move by their velocity and die after their lifetime on scaled time. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        const float Lifetime = 5f;
        readonly List<Particle> particles = new List<Particle>();
        bool playing;
        float agedAt;
        MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public bool isPlaying => playing;

        public bool isStopped
        {
            get
            {
                Age();
                return !playing && particles.Count == 0;
            }
        }

        public int particleCount
        {
            get
            {
                Age();
                return particles.Count;
            }
        }

        public MainModule main => new MainModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                // Playing only sets the flag; no particles appear until Emit or SetParticles,
                // whereas Unity emits over time from the emission module.
                system.playing = true;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    system.particles.Clear();
                }
            }
        }

        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count; i++)
            {
                // Emitted particles get zero velocity and a fixed five-second lifetime at the
                // system's position, whereas Unity takes lifetime, speed, direction and color from
                // its modules.
                particles.Add(new Particle { position = transform.position, startLifetime = Lifetime, remainingLifetime = Lifetime });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            Age();
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            this.particles.AddRange(new ArraySegment<Particle>(particles, 0, size));
            agedAt = Time.time;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        void Age()
        {
            float dt = Time.time - agedAt;
            agedAt = Time.time;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime > 0f)
                {
                    particles[i] = p;
                }
                else
                {
                    particles.RemoveAt(i);
                }
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }
}
