/*
 * Scrolls a horizontal UI strip of note images past a fixed mark, in either Zelda or GuitarHero
 * style. GeneratePartitionNotes lays the notes out, with x from the gaps between notes and y from
 * the note's lane. Each frame UpdatePartitionPosition moves the holder toward the position that
 * brings the current note to the mark, at a speed derived from the tempo. In GuitarHero mode a
 * press counts only while the next note is within the mark's width, and letting a note pass fails
 * it. Loop mode places a copy of the notes before and after the original and shifts the holder one
 * partition length whenever the partition completes, so the scroll continues.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PianoWithGUI : PianoManager
{
    public enum PianoType { Zelda, GuitarHero}
	public PianoType pianoType;
	public bool loop;


	private Transform loopPartitionHolderAfter, loopPartitionHolderBefore;
	/// <summary>
	/// Base tempo of the current partition.
	/// </summary>
	public float partitionSpeed { get { return partitions[currentPartitionIndex].Bpm; } }
	/// <summary>
	/// Tempo in use: a validated note with a positive NewSpeed_bpm replaces it until the next
	/// ResetProgression.
	/// </summary>
	private float modifiedPartitionSpeed;
	public float GuitarHeroPermissivity = 1;

	/// <summary>
	/// x is the pixel gap between the mark and the first note; y is an extra downward offset
	/// applied to every lane.
	/// </summary>
	public Vector2 startingOffset = new Vector2(100, 50);
	[ConditionalHide("loop", hideInInspector = true)]
	public float loopEcart = 100;

	/// <summary>
	/// If true, whenever we play the wrong note on the piano, we reset the progression
	/// </summary>
	public bool resetOnFail = true;

	private float partitionMarkWidth { get { return partitionMark.sizeDelta.x; } }

	/// <summary>
	/// When true, the next update snaps the holder to its target instead of easing, then clears the
	/// flag.
	/// </summary>
	private bool reachInstant = false;
	private float partitionLength;

	public RectTransform partitionMark;
	float effectiveNoteEcart = -1;

	RectTransform m_partitionHolder, m_partitionHolderParent;
	[HideInInspector]
	public RectTransform[] notes;


	private void Awake() {
		m_partitionHolder = partitionHolder.GetComponent<RectTransform>();
		m_partitionHolderParent = partitionHolder.parent.GetComponent<RectTransform>();
		modifiedPartitionSpeed = partitionSpeed;

        if (loop){
			// This computed length is only logged; it is then replaced by the measured span from
			// the first to the last generated note, e.g. notes at x 100, 180 and 260 give 160.
			partitionLength = partitions[currentPartitionIndex].GetPartitionLenght() * NotesEcart.x / 1000;
			Debug.Log("Partition computed lenght = " + partitionLength);

			partitionLength = 0; 

			for (int i = 1; i < notes.Length; i++) {
				partitionLength += notes[i].anchoredPosition.x - notes[i - 1].anchoredPosition.x;
			}
			Debug.Log("Partition observed length = " + partitionLength);


			// Both copies are children of partitionHolder, so they move with it. The Before copy
			// is cloned from the After copy, so it holds one set of notes and not two.
			loopPartitionHolderAfter = Instantiate(partitionHolder.gameObject, partitionHolder).transform;
			loopPartitionHolderBefore = Instantiate(loopPartitionHolderAfter.gameObject, partitionHolder).transform;
			loopPartitionHolderBefore.gameObject.name = "Notes Before";
			loopPartitionHolderAfter.gameObject.name = "Notes After";

			Vector2 partitionHolderPosition = (partitionHolder as RectTransform).anchoredPosition;

			// Positions are local to the holder: with length 160 and loopEcart 100 the copies sit
			// at -260 and +260.
			loopPartitionHolderBefore.GetComponent<RectTransform>().anchoredPosition = new Vector2(-partitionLength - loopEcart, 0);
			loopPartitionHolderAfter.GetComponent<RectTransform>().anchoredPosition = new Vector2(partitionLength + loopEcart, 0);
		}
	}

	/// <summary>
	/// x is the number of pixels per second of gap between notes; y is the number of pixels per
	/// lane.
	/// </summary>
	public Vector2 NotesEcart = new Vector2(80, 25);

	/// <summary>
	/// Use this method to create partition notes from scratch
	/// </summary>
	public void GeneratePartitionNotes () {
		ClearPartitionNotes();
		m_partitionHolder = partitionHolder.GetComponent<RectTransform>();
		// Resets the holder's x so note positions are computed from the start of the strip.
		m_partitionHolder.anchoredPosition = new Vector2(0, m_partitionHolder.anchoredPosition.y);

		if (notes.Length != currentPartition.Length)
			notes = new RectTransform[currentPartition.Length];

		float xDist = 0;

		// A temporary note placed on the mark, using the same top-left anchors, gives the first
		// note's x as the mark plus startingOffset.x. It is then destroyed.
		RectTransform guide = Instantiate(notePrefab, partitionHolder.parent).transform as RectTransform;
		guide.anchorMin = guide.anchorMax = new Vector2(0, 1);
		guide.position = partitionMark.position;
		guide.anchoredPosition += new Vector2(startingOffset.x, 0);

		xDist = guide.anchoredPosition.x;
		DestroyImmediate(guide.gameObject);

		// Example with NotesEcart (80, 25) and startingOffset.y 50: a previous gap of 500 ms adds
		// 0.5 * 80 = 40 px, and a Red note (2) gets y = (2 + 1) * -25 - 50 = -125.
		for (int i = 0; i < currentPartition.Length; i++) {

			GameObject newNote = Instantiate(notePrefab);
			RectTransform t = newNote.GetComponent<RectTransform>();
			t.parent = partitionHolder;
			t.localScale = Vector3.one;

			t.anchorMax = t.anchorMin = new Vector2(0, 1);
			if(i != 0) {
				float time = currentPartition[i-1].spaceToNextNote_ms / 1000;
                xDist += time * NotesEcart.x;
			}
			t.anchoredPosition = new Vector2(xDist, ((int)currentPartition[i].note + 1) * -NotesEcart.y - startingOffset.y);
			newNote.GetComponent<Image>().color = currentPartition[i].GetNoteColor();
			notes[i] = t;
		}

	}
	/// <summary>
	/// Destroys the tracked notes, then every remaining child of the holder, including loop copies.
	/// The loop runs backwards because DestroyImmediate removes each child at once.
	/// </summary>
	public void ClearPartitionNotes () {
		for (int i = 0; i < notes.Length; i++) {
			if (notes[i] != null)
				DestroyImmediate(notes[i].gameObject);
		}
		for (int i = partitionHolder.childCount - 1; i >= 0; i--) {
			DestroyImmediate(partitionHolder.GetChild(i).gameObject);
		}
		
	}

	protected override bool OnKeyPressed(int index) {
		// In GuitarHero mode a press is ignored without reaching the base until the holder is
		// within one mark width of the next note's target.
		if (pianoType == PianoType.GuitarHero && DistanceToNextNote() > partitionMarkWidth) {
            return false;
        }

        bool validated = base.OnKeyPressed(index);

		// Reads the note at currentNoteIndex after the base call; a positive NewSpeed_bpm there
		// becomes the tempo.
		if (validated && currentPartition[currentNoteIndex].NewSpeed_bpm > 0) {
			modifiedPartitionSpeed = currentPartition[currentNoteIndex].NewSpeed_bpm;
		}

        return validated;
        
	}

	protected override void CustomUpdate() {
		UpdatePartitionPosition();

	}

	void UpdatePartitionPosition() {

		if (!isVisible) {
            return;
		}
		if (PartitionFinished) {
			return;
		}
		if (emptyPartition) {
			return;
		}

		// While playing with a positive timeBeweenTaps, the countdown runs and progression resets
		// when it reaches zero.
		if (timeBeweenTaps > 0 && playing) {
			timerBetweenTaps -= Time.deltaTime;

			if (timerBetweenTaps <= 0) {
				ResetProgression(false);
			}
		}
		if (pianoType == PianoType.GuitarHero) {


			// GuitarHero keeps the tap timer full, so failure there comes only from letting a note
			// pass.
			timerBetweenTaps = timeBeweenTaps;
			// A distance of zero or less means the holder has scrolled to or past the current
			// note's target.
			if (DistanceToNextNote() <= 0 && playing) {
				Debug.Log("Fail dist = " + DistanceToNextNote());
				ResetProgression(false);
				OnFail();
			}
		}

		// When not playing, the holder moves ten times faster.
		float speed = modifiedPartitionSpeed * (playing ? 1 : 10);

		float dist2 = playing ? -partitionMarkWidth : 0;
		Vector2 targetPosition = new Vector2(NextNotePosition(), m_partitionHolder.anchoredPosition.y);
		if (reachInstant) {
            m_partitionHolder.anchoredPosition = targetPosition;
			reachInstant = false;
		}
		else {


			// Step in pixels per second is bpm * NotesEcart.x / 60, e.g. 120 bpm with 80 px gives
			// 160 px/s.
			m_partitionHolder.anchoredPosition = Vector2.MoveTowards(
				m_partitionHolder.anchoredPosition,
				targetPosition,
				Time.deltaTime * speed * NotesEcart.x / 60f);
		}
	}

    private void DebugModeActivatePiano() {
		
    }

    /// <summary>
    /// Get the position of the wand, depending of note to play
    /// </summary>
    float NextNotePosition() {
		float xDiff = notes[currentNoteIndex].anchoredPosition.x - notes[0].anchoredPosition.x;

		float xPos = xDiff + startingOffset.x;

		if (currentNoteIndex != 0)
			xPos += partitionMarkWidth / 2f;

		return -xPos;
	}

	/// <summary>
	/// Get the distance to the next note, with the partition mark as the reference
	/// </summary>
	float DistanceToNextNote() {

		// Positive while the holder is still to the right of the current target.
		return m_partitionHolder.anchoredPosition.x - NextNotePosition();


	}

	/// <summary>
	/// With resetOnFail off and no force, a failure skips the current note instead and completes
	/// the partition if that was the last one. Either way the tempo returns to the base Bpm.
	/// </summary>
	protected override void ResetProgression(bool forceReset = false) {
		if (resetOnFail || forceReset)
			base.ResetProgression(false);
		else {
			currentNoteIndex++;
			if (currentNoteIndex == currentPartition.Length) {
				OnPartitionFinished();
			}
		}
		modifiedPartitionSpeed = partitionSpeed;
    }
    public override void OnPartitionFinished() {
        // In loop mode the index wraps to 0 and the holder shifts right by length plus gap. The
        // Before copy then sits where the original notes just were, so the scroll goes on toward
        // the original's first note without a visible jump.
        if (!loop)
            base.OnPartitionFinished();
		else {
			currentNoteIndex = 0;

			Vector3 pos = m_partitionHolder.anchoredPosition;
			m_partitionHolder.anchoredPosition += new Vector2(partitionLength + loopEcart, 0);


			Debug.Log("Partition lenght = " +  partitionLength + " | Old pos = " + pos + " | NewPos = " + m_partitionHolder.anchoredPosition);
        }
    }

    public override void SetPianoVisibility(bool visibility) {
        base.SetPianoVisibility(visibility);
		// Any visibility change snaps the holder back to x 0.
		m_partitionHolder.anchoredPosition = new Vector2(0, m_partitionHolder.anchoredPosition.y);
    }
}
