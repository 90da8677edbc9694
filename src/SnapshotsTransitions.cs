/*
 * Blends an AudioMixer toward preset weighted snapshot sets chosen by index, or moves it to one
 * snapshot found by name, over a given time.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SnapshotsTransitions : MonoBehaviour
{
    [SerializeField] public AudioMixer m_mixer;
    [SerializeField] Params[] m_params;

    [System.Serializable]
    public class Params
    {
        /// <summary>
        /// Snapshots and weights are matched by position when passed to TransitionToSnapshots.
        /// </summary>
        public AudioMixerSnapshot[] snapshots = new AudioMixerSnapshot[2];
        public float[] weights = new float[2];
        public float timeToReach = 0;
    }

    public void TransitionTo(int index)
    {
        // Out-of-range indices are ignored rather than throwing.
        if (index < 0 || index >= m_params.Length)
        {
            return;
        }
        m_mixer.TransitionToSnapshots(m_params[index].snapshots, m_params[index].weights, m_params[index].timeToReach);
    }

    public void TransitionToOne(string SnapshotName, float timeToReach)
    {
        m_mixer.FindSnapshot(SnapshotName).TransitionTo(timeToReach);
    }
}
