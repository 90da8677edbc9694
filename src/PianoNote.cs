/*
 * Describes one note of a piano partition: which of six colored keys it is, an optional clip that
 * replaces the key's sound, a per-note tempo change and the gap to the next note. It also provides
 * the key colors and plays the note through the shared AudioManager.
 */
using System;
using UnityEngine;
[Serializable]
public class PianoNote
{
	public enum NOTE
	{
		Orange,
		Yellow,
		Red,
		Green,
		Blue,
		Cyan
	}

	public NOTE note;
	public AudioClip SoundOverride;

	public bool showAdvancedSettings;
	public float NewSpeed_bpm = -42;
	public float spaceToNextNote_ms = 1;

	public static implicit operator NOTE(PianoNote p) {
		return p.note;
	}

	public Color GetNoteColor() => GetNoteColor(note);
	/// <summary>
	/// The cast relies on enum order, Orange 0 through Cyan 5, which matches the switch cases
	/// below; any other integer falls through to white.
	/// </summary>
	public static Color GetNoteColor(NOTE _note) => GetNoteColor((int)_note);
	public static Color GetNoteColor(int _note) {
		switch (_note) {
		case 0:
			return new Color(245f / 255, 154f / 255, 71f / 255);
		case 1:
			return new Color(240f / 255, 217f / 255, 82f / 255);
		case 2:
			return new Color(245f / 255, 92f / 255, 92f / 255);
		case 3:
			return new Color(154f / 255, 245f / 255, 154f / 255);
		case 4:
			return new Color(124f / 255, 154f / 255, 236f / 255);
		case 5:
			return new Color(141f / 255, 222 / 255f, 245f / 255);
		}

		return Color.white;

	}
    public PianoNote()
    {
		// A non-positive NewSpeed_bpm means no tempo change, because PianoWithGUI applies it only
		// when it is above zero.
		NewSpeed_bpm = -1;
		spaceToNextNote_ms = 1;
	}

    public void PlayCustomSound(UnityEngine.Audio.AudioMixerGroup outputGroup, AudioClip defaultSound) {
        // The override clip is played when assigned; otherwise the caller's default for the key is
        // played.
        AudioManager.instance.PlaySoundGlobal(
			SoundOverride == null? defaultSound : SoundOverride, outputGroup);
    }
}
