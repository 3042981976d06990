// Stand-in for Unity's ParticleSystem (not the real engine): a plain simulation without drawing. Particles are
// points that live startLifetime seconds (scaled time) where they were emitted, unless a script moves them through
// Get/SetParticles. Playing emits rateOverTime per second and the bursts at their times over each cycle of
// duration seconds; Stop ends the emission and the system stops once its last particle has died. Play, Stop and
// Clear act on the child systems too, as Unity's do by default. particleCount tells how many are alive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 rotation3D { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct MinMaxCurve
        {
            /// <summary>
            /// Only a constant: Unity's MinMaxCurve also has modes for a curve, two curves or a
            /// random value between two constants, none of which this one keeps.
            /// </summary>
            public float constant { get; set; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Burst
        {
            /// <summary>
            /// Unity's Burst also has cycleCount, repeatInterval and probability, but here each
            /// burst fires once per cycle, as Unity's do with their defaults.
            /// </summary>
            public float time { get; set; }
            public MinMaxCurve count { get; set; }

            public Burst(float time, MinMaxCurve count)
            {
                this.time = time;
                this.count = count;
            }
        }

        public struct EmitParams
        {
            internal bool positionSet;
            private Vector3 positionValue;

            public Vector3 position
            {
                get => positionValue;
                set { positionValue = value; positionSet = true; }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value.constant; }
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value.constant; }
            public float rateOverTimeMultiplier { get => system.rateOverTime; set => system.rateOverTime = value; }
            public Burst GetBurst(int index) => system.bursts[index];
            public void SetBursts(Burst[] bursts) => system.bursts = new List<Burst>(bursts);
        }

        private float duration = 5f;
        private bool loop = true;
        private bool playOnAwake = true;
        private float startLifetime = 5f;
        private int maxParticles = 1000;
        private float rateOverTime = 10f;
        private List<Burst> bursts = new List<Burst>();

        private readonly List<Particle> particles = new List<Particle>();
        private bool playing;
        private bool emitting;
        private float cycleTime;
        private float rateDebt;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public bool isPlaying => playing;

        public bool isStopped => !playing;

        public int particleCount => particles.Count;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.emitting)
                {
                    ps.cycleTime = 0;
                    ps.rateDebt = 0;
                }
                ps.playing = true;
                ps.emitting = true;
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.emitting = false;
                if (ps.particles.Count == 0) ps.playing = false;
            }
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.particles.Clear();
                if (!ps.emitting) ps.playing = false;
            }
        }

        public void Emit(int count) => Emit(new EmitParams(), count);

        public void Emit(EmitParams emitParams, int count)
        {
            // Unity places particles whose position is not set by its shape module, a cone by
            // default, and gives them a start speed; here they all start at the system's position
            // and stay there.
            Vector3 at = emitParams.positionSet ? emitParams.position : transform.position;
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { position = at, remainingLifetime = startLifetime });
        }

        public int GetParticles(Particle[] target)
        {
            int n = Math.Min(target.Length, particles.Count);
            particles.CopyTo(0, target, 0, n);
            return n;
        }

        /// <summary>Replaces the live particles with the first size ones given; those with no lifetime left die.</summary>
        public void SetParticles(Particle[] source, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < source.Length; i++)
                if (source[i].remainingLifetime > 0) particles.Add(source[i]);
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        private void OnEnable()
        {
            if (playOnAwake) Play(false);
        }

        /// <summary>A deactivated system stops and loses its particles, as in Unity.</summary>
        private void OnDisable()
        {
            particles.Clear();
            playing = false;
            emitting = false;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0) particles.RemoveAt(i);
                else particles[i] = p;
            }

            if (emitting)
            {
                float before = cycleTime;
                cycleTime += dt;
                EmitBursts(before, Math.Min(cycleTime, duration));
                rateDebt += rateOverTime * dt;
                int due = (int)rateDebt;
                rateDebt -= due;
                Emit(due);
                if (cycleTime >= duration)
                {
                    if (loop)
                    {
                        cycleTime -= duration;
                        EmitBursts(0, cycleTime);
                    }
                    else
                    {
                        emitting = false;
                    }
                }
            }

            if (!emitting && particles.Count == 0) playing = false;
        }

        private void EmitBursts(float from, float to)
        {
            foreach (Burst b in bursts)
                if (b.time >= from && b.time < to) Emit((int)b.count.constant);
        }
    }
}
