/*
 * Asset holding a sequence of piano notes and a tempo; it can regenerate every PianoWithGUI in the
 * scene and total the gaps between notes.
 */
using UnityEngine;

public class PianoPartition : ScriptableObject
{
    public PianoNote[] notes;
    public float Bpm = 60;

    public void UpdateAllPianoGUIInScene()
    {
        PianoWithGUI[] gui = FindObjectsOfType<PianoWithGUI>();

        for (int i = 0; i < gui.Length; i++)
        {
            gui[i].GeneratePartitionNotes();
        }
    }

    public float GetPartitionLenght()
    {
        float length = 0;
        for (int i = 0; i < notes.Length; i++)
        {
            // Sums each note's spaceToNextNote_ms, so the result is in milliseconds.
            length += notes[i].spaceToNextNote_ms;
        }
        return length;
    }
}
