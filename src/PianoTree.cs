/*
 * Drives a tree animation from the player's progress through the current partition. Each frame
 * CustomUpdate eases a 0–1 progress value toward the ratio of played notes and sets it as the
 * fixed time of the default animator state. TreeDemo replays the partition by firing each key's
 * trigger and sound half a second apart, with key colliders disabled and presses rejected. When
 * the demo ends it restores the index saved at its start, so the player keeps their progress. The
 * touches array maps note values to scene keys and is built from the children of partitionHolder.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Events;

public class PianoTree : PianoManager
{
    [Serializable]
    public class PianoTouch{
        public Trigger trigger;
        public Collider collider;
        public AudioSource audiosource;

        public PianoTouch(Trigger _trigger, Collider _collider, AudioSource source)
        {
            trigger = _trigger;
            collider = _collider;
            audiosource = source;
        }
    }

    public Transform tree;
    [HideInInspector]
    public PianoTouch[] touches;


    /// <summary>
    /// Note index kept while the demo runs; CustomUpdate animates toward it instead of the live
    /// index during that time.
    /// </summary>
    private int savedProgression;
    private float progress, targetProgress;

    /// <summary>
    /// Largest change in progress per second.
    /// </summary>
    public float progressSpeed = 0.1f;
    [HideInInspector]
    public bool canInteract = true;
    int animatorDefaultStateNameHash = Animator.StringToHash("default");
    protected override void CustomUpdate() {
        if (emptyPartition) {
            pianoAnimator.PlayInFixedTime(animatorDefaultStateNameHash, 0, 0);
            return;
        }
        if (PartitionFinished) {
            return;
        }
        if (canInteract) {
            
            // Example: 3 of 12 notes played gives a target of 0.25.
            targetProgress = (float)currentNoteIndex / currentPartition.Length;
        } else {
            // During the demo the live index is reset, so the saved index keeps the tree from
            // moving backwards.
            targetProgress = (float)savedProgression / currentPartition.Length;
        }
        // MoveTowards caps each step: with progressSpeed 0.1, moving from 0.25 to 0.5 takes 2.5
        // seconds.
        progress = Mathf.MoveTowards(progress, targetProgress, Time.deltaTime * progressSpeed);

        pianoAnimator.PlayInFixedTime(animatorDefaultStateNameHash, 0, progress);

    }
    public void TreeDemo() {
        canInteract = false;
        // The index must be saved before ResetProgression runs; DemoTree puts it back at the end.
        savedProgression = currentNoteIndex;
        ResetProgression();
        for (int i = 0; i < touches.Length; i++) {
            // With the colliders off, touches cannot register while the demo plays.
            touches[i].collider.enabled = false;
        }
        StartCoroutine(DemoTree());
    }

    IEnumerator DemoTree() {
        for (int i = 0; i < currentPartition.Length; i++) {
            PianoNote note = currentPartition[i];

            // Each note fires its key's enter event and plays on that key's own AudioSource, then
            // waits a fixed 0.5 s regardless of spaceToNextNote_ms.
            touches [(int)note.note].trigger.TriggerEnterEvent ();

            AudioClip clip = note.SoundOverride == null ? defaultNotesSounds [(int)note.note] : note.SoundOverride;
            AudioManager.instance.PlaySoundLocal(touches [(int)note.note].audiosource, clip, outputGroup, false, 0, 0, 1);


            yield return new WaitForSeconds (0.5f);
        }
        for (int i = 0; i < touches.Length; i++) {
            touches[i].collider.enabled = true;
        }
        canInteract = true;
        currentNoteIndex = savedProgression;
    }

    /// <summary>
    /// After the partition is finished, every key press plays the first note's override or this
    /// key's default sound and counts as handled. Presses during the demo are rejected, and
    /// otherwise the base decides; a rejected press still plays currentNote's override if set, else
    /// the pressed key's default.
    /// </summary>
    protected override bool OnKeyPressed(int index) {
        if (PartitionFinished) {
            currentPartition[0].PlayCustomSound(outputGroup, DefaultNoteSound(index));
            return true;
        }
        if (!canInteract) {
            return false;
        }

        bool pressed = base.OnKeyPressed(index);
        if(!pressed)
            currentNote.PlayCustomSound(outputGroup, DefaultNoteSound(index));

        return pressed;
        
    }

    public void CheckTouches () // debug
	{
		if (partitionHolder == null)
			return;

		// The array is rebuilt only when its length differs from the child count.
		if (touches.Length != partitionHolder.childCount)
		{
			UpdateTouches();
		}
	}

	public void UpdateTouches()
	{
		touches = new PianoTouch[partitionHolder.childCount];

		for (int i = 0; i < partitionHolder.childCount; i++)
		{
			Transform child = partitionHolder.GetChild(i);
			// Each child supplies its own Trigger and Collider, and an AudioSource from itself or
			// a descendant.
			touches[i] = new PianoTouch(child.GetComponent<Trigger>(), child.GetComponent<Collider>(), child.GetComponentInChildren<AudioSource>());
		}
	}
	public override void OnPartitionFinished() {
		base.OnPartitionFinished();
		// The End trigger is set after the base completion logic has run.
		pianoAnimator.SetTrigger("End");
	}

    protected override void OnFail() {
        // Failures during the demo do not raise onFailNote.
        if (canInteract){
            onFailNote.Invoke();
        }
    }
}
