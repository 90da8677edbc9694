// Stand-in for UnityEngine.AudioSource (plays for its clip's length in game time; no sound).
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        // Play state; Instantiate copies the reference, so a clone sees another owner and starts fresh, as in Unity.
        class Playback
        {
            public object owner;
            public bool active, playing, paused, seeked;
            public float position, delay;
            public int startFrame = -1;
            public readonly List<Shot> oneShots = new List<Shot>();
        }
        class Shot { public float left; public int startFrame; }

        static readonly List<AudioSource> s_all = new List<AudioSource>();
        static AudioSource() { EngineLoop.AddUpdateStep(Tick); }
        internal static void ResetStandIn() { s_all.Clear(); }

        Playback m_playback;
        AudioClip m_clip;
        bool m_playOnAwake = true;

        public AudioSource() { s_all.Add(this); }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        Playback P
        {
            get
            {
                if (m_playback == null || !ReferenceEquals(m_playback.owner, this)) m_playback = new Playback { owner = this };
                return m_playback;
            }
        }

        public bool playOnAwake
        {
            get { return m_playOnAwake; }
            set { Sync(); m_playOnAwake = value; }
        }

        public AudioClip clip
        {
            get { return m_clip; }
            set { Sync(); m_clip = value; }
        }

        public bool isPlaying
        {
            get
            {
                Sync();
                return !P.paused && (P.playing || P.oneShots.Count > 0);
            }
        }

        public float time
        {
            get { Sync(); return P.playing ? P.position : 0f; }
            set { Sync(); P.position = Mathf.Clamp(value, 0f, m_clip != null ? m_clip.length : 0f); P.seeked = !P.playing || P.paused; }
        }

        // A position set through time while the source is not playing is where the next Play starts.
        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            Sync();
            if (!P.active) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (m_clip == null) return;
            P.playing = true; P.paused = false; P.position = P.seeked ? P.position : 0f; P.seeked = false; P.delay = delay; P.startFrame = Time.frameCount;
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Sync();
            if (!P.active) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            P.oneShots.Add(new Shot { left = clip.length, startFrame = Time.frameCount });
        }
        public void Stop()
        {
            Sync();
            P.playing = false; P.paused = false; P.seeked = false; P.position = 0f; P.delay = 0f;
            P.oneShots.Clear();
        }
        public void Pause() { Sync(); P.paused = true; }
        public void UnPause() { Sync(); P.paused = false; }

        // Unity plays a playOnAwake source when it becomes enabled and stops a source that gets disabled.
        void Sync()
        {
            bool? now = ActiveWatch.Changed(this, P.active);
            if (now == null) return;
            P.active = now.Value;
            if (!P.active) { Stop(); return; }
            if (m_playOnAwake && m_clip != null) Play();
        }

        void Advance(float dt)
        {
            Playback p = P;
            if (!p.active || p.paused) return;
            // Negative pitch still moves playback forwards here, by its magnitude, whereas Unity
            // plays the clip backwards.
            float step = dt * Mathf.Abs(pitch);
            foreach (Shot shot in p.oneShots) if (shot.startFrame != Time.frameCount) shot.left -= step;
            p.oneShots.RemoveAll(shot => shot.left <= 1e-5f);
            if (!p.playing || p.startFrame == Time.frameCount) return;
            if (p.delay > 0f) { p.delay -= dt; if (p.delay > 0f) return; step = -p.delay * Mathf.Abs(pitch); p.delay = 0f; }
            float length = m_clip != null ? m_clip.length : 0f;
            p.position += step;
            if (p.position < length - 1e-5f) return;
            if (loop && length > 0f) p.position %= length;
            else { p.playing = false; p.position = 0f; }
        }

        static void Tick()
        {
            s_all.RemoveAll(s => !IsAlive(s));
            foreach (AudioSource s in s_all.ToArray())
            {
                s.Sync();
                // Playback advances by Time.deltaTime, whereas Unity's audio is not slowed or
                // stopped by Time.timeScale.
                s.Advance(Time.deltaTime);
            }
        }
    }
}
