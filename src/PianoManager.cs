/*
 * Base class for a piano that checks key presses one at a time against the notes of the selected
 * partition. With an empty partition, keys just play sounds. Otherwise OnKeyPressed judges the
 * key: a wrong key resets progress to the first note, and a right key plays the note and advances,
 * until the last note finishes the partition. Subclasses supply CustomUpdate and can override the
 * check, reset and event hooks. Showing the piano reopens a finished partition and, if set, blocks
 * player interaction while it is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Audio;

public abstract class PianoManager : MonoBehaviour
{
    #region SETUP VARIABLES
    public List<PianoPartition> partitions = new List<PianoPartition>(1);
    [Header ("SETUP")]
    public GameObject notePrefab;

    public Transform partitionHolder;
    public Animator pianoAnimator;
    public AudioMixerGroup outputGroup;
    public AudioClip[] defaultNotesSounds;

    protected bool isVisible;
    /// <summary>
    /// Hashed once so the animator parameter isn't looked up by string on every call.
    /// </summary>
    int PianoVisibilityHash = Animator.StringToHash("Visibility");
    #endregion

    /// <summary>
    /// Index of the next expected note in the current partition; it returns to 0 on a wrong key or
    /// a reset.
    /// </summary>
    [HideInInspector] public int currentNoteIndex;
    public int currentPartitionIndex;
    [HideInInspector] public bool playing;

    #region TWEAKING VALUES
    [Header("TWEAKING")]
    public float timeBeweenTaps = -1;
    public bool controllPlayerInteractivity = true;
    protected float timerBetweenTaps = -1;

    #endregion

    #region UNITY EVENTS
    public UnityEvent onPartitionFinished;
    public UnityEvent OnNoteOK;
    public UnityEvent onFailNote;
    /// <summary>
    /// When set, receives each correct key index as an event name; key 3 sends "3".
    /// </summary>
    public PlayMakerFSM OnNoteOkIndex;
    #endregion

    [HideInInspector]
    public bool PartitionFinished;

    #region  PROPERTIES
    protected PianoNote[] currentPartition
    {
        get { return partitions[currentPartitionIndex].notes; }
    }
    protected PianoNote currentNote
    {
        get { return currentPartition[currentNoteIndex]; }
    }
    protected bool emptyPartition
    {
        // A null or empty note array switches the piano to free play.
        get { return partitions[currentPartitionIndex].notes == null || partitions[currentPartitionIndex].notes.Length == 0; }
    }
    #endregion

    #region UNITY METHODS
    void Update()
    {
        CustomUpdate();
    }

    protected abstract void CustomUpdate();
    #endregion

    #region CORE METHODS

    /// <summary>
    /// Appeler quand une touche du piano est pressé
    /// </summary>
    public void PressPianoKey(int index)
    {
        // Once the partition is finished, keys are ignored until SetPianoVisibility(true) clears
        // the flag.
        if (PartitionFinished) { return; }

        playing = true;

        //Jouer sans partition
        if (emptyPartition)
        {
            // Free play never advances the index or finishes the partition.
            AudioManager.instance.PlaySoundGlobal(DefaultNoteSound(index), outputGroup);
            return;
        }

        bool noteOk = OnKeyPressed(index);

        //Jouer avec partition
        if (!noteOk)
        {
            // Reset runs before OnFail, so failure handlers see progress back at zero.
            ResetProgression();
            OnFail();
        }
        else
        {
            // The events and the sound use the matched note before the index moves on.
            OnOK(index);
            currentNote.PlayCustomSound(outputGroup, DefaultNoteSound(index));
            currentNoteIndex++;
            // Example: with three notes, the third correct key makes the index 3, which equals the
            // length and finishes the partition.
            if (currentNoteIndex == currentPartition.Length)
            {
                OnPartitionFinished();
            }
        }
        
    }
    /// <summary>
    /// Appeler quand une touche du piano est pressé
    /// </summary>
    protected virtual bool OnKeyPressed(int index)
    {
        //Vérifie que les notes soient bonne et dans l'ordre
        if (currentNote.note != (PianoNote.NOTE)index)
        {
            // The key index is cast to the NOTE enum, so keys must be numbered in the enum's
            // order.
            return false;
        }
        timerBetweenTaps = timeBeweenTaps;
        return true;
    }
    /// <summary>
    /// Appeler quand la partition est finie
    /// </summary>
	public virtual void OnPartitionFinished()
	{
		PartitionFinished = true;
		onPartitionFinished.Invoke();
	}

    public void RandomisePartition()
    {
        for (int i = 0; i < currentPartition.Length; i++)
        {
            // Draws 0 up to the count of NOTE values minus one and casts it, which covers each
            // value when the enum runs from 0 upward.
            currentPartition[i].note = (PianoNote.NOTE)(Random.Range(0, System.Enum.GetValues(typeof(PianoNote.NOTE)).Length));
        }
    }
    public virtual void SetPianoVisibility(bool visibility)
    {
        this.isVisible = visibility;
        pianoAnimator.SetBool(PianoVisibilityHash, visibility);

        if (visibility)
        {
            PartitionFinished = false;
            // forceReset true lets overrides tell a reset on showing apart from one after a wrong
            // key.
            ResetProgression(true);
        }
        if (controllPlayerInteractivity)
        {
            PlayerController.currentPlayer.TogglePlayerInteractivity(!visibility);
        }
    }
    public void TogglePianoVisibility()
    {
        SetPianoVisibility(!isVisible);
    }
    protected virtual void ResetProgression(bool forceReset = false)
    {
        playing = false;
        currentNoteIndex = 0;
    }

    protected AudioClip DefaultNoteSound(int index)
    {
        if (defaultNotesSounds == null || defaultNotesSounds.Length == 0)
        {
            return null;
        }
        // The modulo wraps keys past the clip count; key 9 with 7 clips uses clip 2. With no
        // clips, null is returned.
        return defaultNotesSounds[index % defaultNotesSounds.Length];
    }
    #endregion

    #region EVENTS
    protected virtual void OnOK(int index)
    {
        if (OnNoteOkIndex != null)
            OnNoteOkIndex.SendEvent(index.ToString());
        OnNoteOK.Invoke();
    }
    protected virtual void OnFail()
    {

        onFailNote.Invoke();
    }
    #endregion
}
