/*
 * PlayMaker action that asks a SnapshotsTransitions object to move to the named mixer snapshot
 * over transitionTime seconds, and finishes without waiting for the transition to end.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Transition to a snapshot in a given time")]
	public class SnapshotSimpleTransition : FsmStateAction
    {
        public global::SnapshotsTransitions snapshotsTransitions;
		public string snapshotName;
		public FsmFloat transitionTime = 1;
        
        public override void OnEnter()
		{
            snapshotsTransitions.TransitionToOne(snapshotName, transitionTime.Value);

            Finish();
        }

        public string[] GetAllSnapshots()
        {
            if (snapshotsTransitions == null || snapshotsTransitions.m_mixer == null) return new string[0];

            AudioMixer mixer = snapshotsTransitions.m_mixer;
            
            // Reads a public property named snapshots from the mixer's runtime type by reflection
            // and collects each snapshot's name; with no transitions object or no mixer, an empty
            // array is returned instead.
            AudioMixerSnapshot[] snapshots = (AudioMixerSnapshot[])mixer.GetType().GetProperty("snapshots").GetValue(mixer, null);
            string[] values = new string[snapshots.Length];

            for (int i = 0; i < snapshots.Length; i++)
            {
                values[i] = snapshots[i].name;
            }

            return values;
        }
    }
}
