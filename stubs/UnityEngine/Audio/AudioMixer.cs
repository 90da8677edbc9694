// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot (keeps exposed floats and the current snapshot; mixes nothing).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal, UnscaledTime }

    // What Unity's editor lists as a mixer's exposed parameter; src reads `name` by reflection.
    public struct ExposedAudioParameter
    {
        public string name;
    }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> m_snapshots = new List<AudioMixerSnapshot>();
        readonly Dictionary<string, float> m_defaults = new Dictionary<string, float>();
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }

        // Stand-in only: hosts make a mixer, then add its groups, snapshots and exposed parameters.
        public AudioMixer(string name) { this.name = name; }
        public AudioMixerGroup AddGroup(string path)
        {
            var group = new AudioMixerGroup(this, path);
            m_groups.Add(group);
            return group;
        }
        public AudioMixerSnapshot AddSnapshot(string name)
        {
            var snapshot = new AudioMixerSnapshot(this, name);
            m_snapshots.Add(snapshot);
            if (currentSnapshot == null) currentSnapshot = snapshot;
            return snapshot;
        }
        public void AddExposedParameter(string name, float value = 0f) { m_defaults[name] = value; }

        public AudioMixerGroup[] groups => m_groups.ToArray();
        public AudioMixerSnapshot[] snapshots => m_snapshots.ToArray();
        public ExposedAudioParameter[] exposedParameters => m_defaults.Keys.Select(n => new ExposedAudioParameter { name = n }).ToArray();
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>
        /// SetFloat here stores any name and always returns true, while Unity returns false for a
        /// name that is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
        public bool GetFloat(string name, out float value)
        {
            if (m_values.TryGetValue(name, out value)) return true;
            return m_defaults.TryGetValue(name, out value);
        }
        public bool ClearFloat(string name) { return m_values.Remove(name) || m_defaults.ContainsKey(name); }

        public AudioMixerSnapshot FindSnapshot(string name) { return m_snapshots.FirstOrDefault(s => s.name == name); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_groups.Where(g => string.IsNullOrEmpty(subPath) || g.path.Contains(subPath)).ToArray();
        }

        // The snapshot with the largest weight becomes current; the weights are kept for hosts to read.
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            // timeToReach is ignored: the heaviest snapshot becomes current at once, whereas Unity
            // blends these snapshots by their weights over that many seconds.
            snapshotWeights = new Dictionary<AudioMixerSnapshot, float>();
            int best = -1;
            for (int i = 0; i < snapshots.Length && i < weights.Length; i++)
            {
                if (snapshots[i] == null) continue;
                snapshotWeights[snapshots[i]] = weights[i];
                if (best < 0 || weights[i] > weights[best]) best = i;
            }
            if (best >= 0) currentSnapshot = snapshots[best];
        }
        public Dictionary<AudioMixerSnapshot, float> snapshotWeights { get; private set; } = new Dictionary<AudioMixerSnapshot, float>();

        internal void TransitionTo(AudioMixerSnapshot snapshot)
        {
            currentSnapshot = snapshot;
            snapshotWeights = new Dictionary<AudioMixerSnapshot, float> { { snapshot, 1f } };
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            this.path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }
        public AudioMixer audioMixer { get; }
        internal string path { get; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; }
        /// <summary>
        /// Switches at once and ignores timeToReach, where Unity fades to this snapshot over that
        /// time.
        /// </summary>
        public void TransitionTo(float timeToReach) { audioMixer.TransitionTo(this); }
    }
}
