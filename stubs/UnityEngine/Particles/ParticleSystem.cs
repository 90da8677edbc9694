// Stand-in for UnityEngine.ParticleSystem and its modules (particles are born and die in game time and are only counted; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, Rectangle = 18 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public AnimationCurve curve { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }

            public float Evaluate(float time, float lerpFactor = 0.5f)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                    // TwoCurves mode reads only this one curve, with no lerp between two, unlike
                    // Unity, which blends its lower and upper curves by lerpFactor and then
                    // applies the multiplier.
                    case ParticleSystemCurveMode.TwoCurves: return curve != null ? curve.Evaluate(time) * curveMultiplier : 0f;
                    default: return constantMax;
                }
            }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; } }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        // The inspector's settings, with Unity's defaults; Instantiate copies them.
        [Serializable]
        class Settings
        {
            public float duration = 5f, simulationSpeed = 1f;
            public bool loop = true, playOnAwake = true;
            /// <summary>
            /// Only duration, loop, playOnAwake, simulationSpeed, startLifetime, emission and
            /// rateOverTime change what is counted. Start speed, size and colour, shape and
            /// velocity are stored and read back but act on nothing, whereas Unity uses them to
            /// place and move particles.
            /// </summary>
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f;
            public MinMaxGradient startColor = Color.white;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f;
            public Vector3 shapeScale = Vector3.one;
            public bool velocityEnabled;
            public MinMaxCurve velocityX = 0f, velocityY = 0f, velocityZ = 0f;
        }

        enum Mode { Stopped, Playing, Paused }

        // Play state; Instantiate copies the reference, so a clone sees another owner and starts fresh, as in Unity.
        class Runtime
        {
            public object owner;
            public bool active, emitting;
            public Mode mode;
            public float time, toEmit;
            public readonly List<float> lifeLeft = new List<float>();
        }

        static readonly List<ParticleSystem> s_all = new List<ParticleSystem>();
        static ParticleSystem() { EngineLoop.AddUpdateStep(Tick); }
        internal static void ResetStandIn() { s_all.Clear(); }

        readonly Settings m_settings = new Settings();
        Runtime m_runtime;

        public ParticleSystem() { s_all.Add(this); }

        Runtime R
        {
            get
            {
                if (m_runtime == null || !ReferenceEquals(m_runtime.owner, this)) m_runtime = new Runtime { owner = this };
                return m_runtime;
            }
        }

        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(ParticleSystem ps) { s = ps.m_settings; }
            public float duration { get { return s.duration; } set { s.duration = value; } }
            public bool loop { get { return s.loop; } set { s.loop = value; } }
            public bool playOnAwake { get { return s.playOnAwake; } set { s.playOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value; } }
            public MinMaxCurve startSize { get { return s.startSize; } set { s.startSize = value; } }
            public MinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
            public float simulationSpeed { get { return s.simulationSpeed; } set { s.simulationSpeed = value; } }
        }

        public struct EmissionModule
        {
            readonly Settings s;
            internal EmissionModule(ParticleSystem ps) { s = ps.m_settings; }
            public bool enabled { get { return s.emissionEnabled; } set { s.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return s.rateOverTime; } set { s.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(ParticleSystem ps) { s = ps.m_settings; }
            public bool enabled { get { return s.shapeEnabled; } set { s.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return s.shapeType; } set { s.shapeType = value; } }
            public float radius { get { return s.radius; } set { s.radius = value; } }
            public Vector3 scale { get { return s.shapeScale; } set { s.shapeScale = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly Settings s;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { s = ps.m_settings; }
            public bool enabled { get { return s.velocityEnabled; } set { s.velocityEnabled = value; } }
            public MinMaxCurve x { get { return s.velocityX; } set { s.velocityX = value; } }
            public MinMaxCurve y { get { return s.velocityY; } set { s.velocityY = value; } }
            public MinMaxCurve z { get { return s.velocityZ; } set { s.velocityZ = value; } }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        // Unity's older shortcut for main.startSpeed.
        public float startSpeed { get { return m_settings.startSpeed.constant; } set { m_settings.startSpeed = value; } }

        public bool isPlaying { get { Sync(); return R.mode == Mode.Playing; } }
        public bool isStopped { get { Sync(); return R.mode == Mode.Stopped && R.lifeLeft.Count == 0; } }
        public int particleCount => R.lifeLeft.Count;

        IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Sync();
                Runtime r = ps.R;
                if (r.mode == Mode.Stopped) { r.time = 0f; r.toEmit = 0f; }
                r.mode = Mode.Playing;
                r.emitting = true;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Sync();
                Runtime r = ps.R;
                r.mode = Mode.Stopped;
                r.emitting = false;
                r.time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) r.lifeLeft.Clear();
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) { ps.Sync(); ps.R.mode = Mode.Paused; }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) ps.R.lifeLeft.Clear();
        }

        public void Emit(int count)
        {
            Runtime r = R;
            // Every particle from one call gets the same lifetime, and in TwoConstants mode it is
            // the midpoint (Evaluate's default lerpFactor 0.5). Unity instead picks a random value
            // between the two constants for each particle; with min 2 and max 4, all particles
            // here get 3.
            float lifetime = m_settings.startLifetime.Evaluate(m_settings.duration > 0f ? r.time / m_settings.duration : 0f);
            for (int i = 0; i < count; i++) r.lifeLeft.Add(lifetime);
        }

        // A system plays on its own when its object becomes active if playOnAwake; it stops and clears when deactivated.
        void Sync()
        {
            Runtime r = R;
            bool? now = ActiveWatch.Changed(this, r.active);
            if (now == null) return;
            r.active = now.Value;
            if (r.active && m_settings.playOnAwake) Play(false);
            else if (!r.active) { r.mode = Mode.Stopped; r.emitting = false; r.time = 0f; r.lifeLeft.Clear(); }
        }

        void Simulate(float dt)
        {
            Runtime r = R;
            if (r.mode == Mode.Paused) return;
            for (int i = r.lifeLeft.Count - 1; i >= 0; i--)
            {
                r.lifeLeft[i] -= dt;
                if (r.lifeLeft[i] <= 1e-5f) r.lifeLeft.RemoveAt(i);
            }
            if (r.mode != Mode.Playing) return;
            if (r.emitting)
            {
                float duration = Mathf.Max(m_settings.duration, 1e-3f);
                float step = m_settings.loop ? dt : Mathf.Min(dt, duration - r.time);
                if (m_settings.emissionEnabled)
                {
                    r.toEmit += m_settings.rateOverTime.Evaluate(r.time / duration) * step;
                    int n = Mathf.FloorToInt(r.toEmit + 1e-4f);
                    r.toEmit -= n;
                    Emit(n);
                }
                r.time += step;
                if (r.time >= duration - 1e-5f)
                {
                    if (m_settings.loop) r.time %= duration;
                    else r.emitting = false;
                }
            }
            if (!r.emitting && r.lifeLeft.Count == 0) { r.mode = Mode.Stopped; r.time = 0f; }
        }

        static void Tick()
        {
            s_all.RemoveAll(p => !IsAlive(p));
            foreach (ParticleSystem ps in s_all.ToArray())
            {
                if (!IsAlive(ps)) continue;
                ps.Sync();
                if (ps.R.active) ps.Simulate(Time.deltaTime * ps.m_settings.simulationSpeed);
            }
        }
    }
}
