// Stand-in for the legacy UnityEngine.Animation, AnimationState and AnimationClip (clip times advance in game time; nothing moves).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        // Stand-in only: a clip of the given length in seconds, for hosts and tests.
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal bool m_playing;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get { return m_playing; } set { m_playing = value; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour
    {
        [Serializable]
        class Entry
        {
            public AnimationClip clip;
            public string name;
        }

        // Play state; Instantiate copies the reference, so a clone sees another owner and starts fresh, as in Unity.
        class Runtime
        {
            public object owner;
            public bool active;
            public readonly List<AnimationState> states = new List<AnimationState>();
        }

        static readonly List<Animation> s_all = new List<Animation>();
        static Animation() { EngineLoop.AddUpdateStep(Tick); }
        internal static void ResetStandIn() { s_all.Clear(); }

        readonly List<Entry> m_clips = new List<Entry>();
        AnimationClip m_clip;
        Runtime m_runtime;

        public Animation() { s_all.Add(this); }

        public bool playAutomatically { get; set; } = true;
        public AnimationClip clip
        {
            get { return m_clip; }
            set { m_clip = value; if (value != null && !m_clips.Any(e => e.name == value.name)) AddClip(value, value.name); }
        }

        Runtime R
        {
            get
            {
                if (m_runtime == null || !ReferenceEquals(m_runtime.owner, this)) m_runtime = new Runtime { owner = this };
                foreach (Entry e in m_clips)
                    if (e.clip != null && !m_runtime.states.Any(s => s.name == e.name)) m_runtime.states.Add(new AnimationState(e.clip, e.name));
                return m_runtime;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_clips.RemoveAll(e => e.name == newName);
            m_runtime?.states.RemoveAll(s => s.name == newName);
            m_clips.Add(new Entry { clip = clip, name = newName });
        }

        public AnimationState this[string name] => R.states.FirstOrDefault(s => s.name == name);

        public bool isPlaying { get { Sync(); return R.states.Any(s => s.m_playing); } }

        public bool Play() { return m_clip != null && Play(m_clip.name); }
        // Plays the named state and stops the others; a state already playing goes on from where it is, as in Unity.
        public bool Play(string animation)
        {
            Sync();
            AnimationState state = this[animation];
            if (state == null || !R.active) return false;
            foreach (AnimationState s in R.states) if (s != state) { s.m_playing = false; s.time = 0f; }
            state.m_playing = true;
            return true;
        }
        public void Stop() { foreach (AnimationState s in R.states) { s.m_playing = false; s.time = 0f; } }

        void Sync()
        {
            Runtime r = R;
            bool? now = ActiveWatch.Changed(this, r.active);
            if (now == null) return;
            r.active = now.Value;
            if (!r.active) Stop();
            else if (playAutomatically) Play();
        }

        static void Tick()
        {
            s_all.RemoveAll(a => !IsAlive(a));
            foreach (Animation a in s_all.ToArray())
            {
                if (!IsAlive(a)) continue;
                a.Sync();
                if (!a.R.active) continue;
                foreach (AnimationState s in a.R.states.Where(x => x.m_playing))
                {
                    float step = Time.deltaTime * s.speed;
                    s.time += step;
                    bool ended = step > 0f ? s.time >= s.length : step < 0f && s.time <= 0f;
                    if (!ended) continue;
                    // A state left at WrapMode.Default stops and rewinds at its end here, as Once
                    // does; in Unity, Default takes the repeat mode from the Animation's own
                    // wrapMode, which this stub does not have.
                    if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
                    else if (s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong) { s.m_playing = false; s.time = 0f; }
                }
            }
        }
    }
}
