/*
 * Plays the piano mini-game in two forms, a GUI keyboard and a tree of trigger touches, and checks
 * which notes are heard and which ok, fail and finished events fire. Partition builds notes one
 * second apart. Setup routes a PianoManager to the Persistent scene's SFX group and logs its three
 * events into m_events. GuiPiano adds six key buttons that call PressPianoKey with their index.
 * Play clicks the key whose index is the note's enum value and steps one frame after each click.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using NOTE = PianoNote.NOTE;

public class PianoTests
{
    readonly List<string> m_events = new List<string>();

    public PianoTests() { Host.Reset(); }

    static PianoPartition Partition(params NOTE[] notes)
    {
        var partition = ScriptableObject.CreateInstance<PianoPartition>();
        // Each note waits 1000 ms before the next, which is why the tests run one second between
        // expected notes.
        partition.notes = notes.Select(n => new PianoNote { note = n, spaceToNextNote_ms = 1000 }).ToArray();
        return partition;
    }

    static RectTransform Rect(string name, Transform parent)
    {
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        return rect;
    }

    T Setup<T>(T piano, PianoPartition partition) where T : PianoManager
    {
        piano.partitions = new List<PianoPartition> { partition };
        piano.pianoAnimator = piano.gameObject.AddComponent<Animator>();
        piano.outputGroup = PersistentScene.Build();
        // There is one half-second clip per NOTE name, so PersistentScene.Playing reports a
        // pressed note by its name.
        piano.defaultNotesSounds = System.Enum.GetNames(typeof(NOTE)).Select(n => new AudioClip(n, 0.5f)).ToArray();
        piano.controllPlayerInteractivity = false;
        piano.OnNoteOK = m_events.Logging("ok");
        piano.onFailNote = m_events.Logging("fail");
        piano.onPartitionFinished = m_events.Logging("finished");
        return piano;
    }

    PianoWithGUI GuiPiano(PianoPartition partition, out Button[] keys)
    {
        GameObject notePrefab = Host.Prefab("Note", g => { g.AddComponent<RectTransform>(); g.AddComponent<Image>(); });
        Button[] made = null;
        PianoWithGUI result = Host.Build(() =>
        {
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            PianoWithGUI piano = Setup(canvas.gameObject.AddComponent<PianoWithGUI>(), partition);
            piano.notePrefab = notePrefab;
            piano.partitionHolder = Rect("Notes", Rect("Staff", canvas));
            piano.partitionMark = Rect("Mark", canvas);
            piano.partitionMark.sizeDelta = new Vector2(20, 100);
            piano.notes = new RectTransform[0];
            // The notes are generated before the key buttons exist; with three notes in the
            // partition, the holder gets three children.
            piano.GeneratePartitionNotes();
            made = Enumerable.Range(0, 6).Select(i =>
            {
                Button key = Rect("Key" + i, canvas).gameObject.AddComponent<Button>();
                // Each lambda captures its own i from Range, so button k presses key k.
                key.onClick.AddListener(() => piano.PressPianoKey(i));
                return key;
            }).ToArray();
            return piano;
        });
        keys = made;
        return result;
    }

    void Play(Button[] keys, params NOTE[] notes)
    {
        foreach (NOTE n in notes) { Host.Click(keys[(int)n]); Host.Step(); }
    }

    [Fact]
    public void PianoWithGUIFollowsThePartitionResetsOnAWrongKeyAndFinishes()
    {
        PianoWithGUI piano = GuiPiano(Partition(NOTE.Red, NOTE.Green, NOTE.Blue), out Button[] keys);
        piano.TogglePianoVisibility();
        Host.Run(1f);
        Assert.True(piano.pianoAnimator.GetBool("Visibility"));
        Assert.Equal(3, piano.partitionHolder.childCount);
        float start = ((RectTransform)piano.partitionHolder).anchoredPosition.x;

        Play(keys, NOTE.Red);
        Assert.Equal(new[] { "Red" }, PersistentScene.Playing());
        Host.Run(1f);
        Assert.True(((RectTransform)piano.partitionHolder).anchoredPosition.x < start);

        // Orange is wrong where Green is expected and sends the index back to 0, so the whole Red,
        // Green, Blue run is needed again.
        Play(keys, NOTE.Orange);
        Assert.Equal(0, piano.currentNoteIndex);
        Play(keys, NOTE.Red, NOTE.Green, NOTE.Blue, NOTE.Red);
        Assert.Equal(new[] { "ok", "fail", "ok", "ok", "ok", "finished" }, m_events);
        Assert.True(piano.PartitionFinished);

        piano.TogglePianoVisibility();
        // Hiding and then showing the piano again clears PartitionFinished.
        piano.TogglePianoVisibility();
        Assert.False(piano.PartitionFinished);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FreePlayOnlySoundsTheKeys()
    {
        PianoWithGUI piano = GuiPiano(Partition(), out Button[] keys);
        piano.SetPianoVisibility(true);
        Play(keys, NOTE.Cyan);
        // Key 7 has no button among the six, so it is pressed directly. With an empty partition,
        // both keys only sound and log no event.
        piano.PressPianoKey(7);
        Host.Step();
        Assert.Equal(new[] { "Cyan", "Yellow" }, PersistentScene.Playing());
        Assert.Empty(m_events);
        Assert.Equal(0, piano.currentNoteIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PianoWithGUIWithoutResetOnFailSkipsWrongNotesAndForgetsSlowTaps()
    {
        PianoWithGUI piano = GuiPiano(Partition(NOTE.Red, NOTE.Green, NOTE.Blue), out Button[] keys);
        piano.resetOnFail = false;
        piano.timeBeweenTaps = 0.5f;
        piano.SetPianoVisibility(true);
        // Without reset, Orange counts as a miss of Green and the index still moves on to 2. Once
        // the 0.5 s tap gap has passed, the index moves to 3 and the partition finishes with no
        // further ok.
        Play(keys, NOTE.Red, NOTE.Orange);
        Assert.Equal(2, piano.currentNoteIndex);
        Host.Run(1f);
        Assert.Equal(3, piano.currentNoteIndex);
        Assert.Equal(new[] { "ok", "fail", "finished" }, m_events);
    }

    [Fact]
    public void GuitarHeroPianoWantsEachKeyWhenItsNoteReachesTheMark()
    {
        PianoWithGUI piano = GuiPiano(Partition(NOTE.Red, NOTE.Green), out Button[] keys);
        piano.pianoType = PianoWithGUI.PianoType.GuitarHero;
        piano.SetPianoVisibility(true);
        Host.Step();
        // The first Red comes before its note reaches the mark and fails. Pressed again half a
        // second later, it scores and moves the index to 1. Letting Green pass unplayed then fails
        // and returns the index to 0.
        Play(keys, NOTE.Red);
        Host.Run(0.5f);
        Play(keys, NOTE.Red);
        Assert.Equal(1, piano.currentNoteIndex);
        Host.Run(2f);
        Assert.Equal(0, piano.currentNoteIndex);
        Assert.Equal(new[] { "fail", "ok", "fail" }, m_events);
    }

    [Fact]
    public void PianoTreeGrowsAsThePlayerStepsOnTheRightTouchesAndDemoesThePartition()
    {
        Transform player = null;
        PianoTree tree = Host.Build(() =>
        {
            PianoTree piano = Setup(new GameObject("Tree").AddComponent<PianoTree>(), Partition(NOTE.Red, NOTE.Green));
            piano.pianoAnimator.AddState("default", 1f);
            piano.partitionHolder = new GameObject("Touches").transform;
            for (int i = 0; i < 6; i++)
            {
                var touch = new GameObject("Touch" + i);
                touch.transform.SetParent(piano.partitionHolder);
                // Touches sit 3 units apart on x, and the player starts at z 10, away from all of
                // them.
                touch.transform.position = new Vector3(i * 3, 0, 0);
                touch.AddComponent<BoxCollider>().isTrigger = true;
                int key = i;
                touch.AddComponent<Trigger>().onTriggerEnter.AddListener(() => piano.PressPianoKey(key));
                new GameObject("Sound").AddComponent<AudioSource>().transform.SetParent(touch.transform);
            }
            piano.UpdateTouches();
            player = new GameObject("Player") { tag = "Player" }.transform;
            player.position = new Vector3(0, 0, 10);
            player.gameObject.AddComponent<BoxCollider>();
            player.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            return piano;
        });
        Host.Step();
        // Moving to x 6 puts the player on Touch2, which the logged ok shows matches the first
        // note. The tree's animation then stands at about a tenth of its length.
        player.position = new Vector3(6, 0, 0);
        Host.Run(1f);
        Assert.Equal(new[] { "ok" }, m_events);
        Assert.InRange(tree.pianoAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.09f, 0.12f);

        player.position = new Vector3(0, 0, 10);
        // TreeDemo disables every touch collider while it plays the partition, sounding Red first.
        // After a second the colliders are enabled again and the index has moved to 1.
        tree.TreeDemo();
        Assert.All(tree.touches, t => Assert.False(t.collider.enabled));
        Host.Step();
        Assert.Equal(new[] { "Red" }, PersistentScene.Playing());
        Host.Run(1f);
        Assert.All(tree.touches, t => Assert.True(t.collider.enabled));
        Assert.Equal(1, tree.currentNoteIndex);

        // x 9 is Touch3, the second note, which finishes the partition and sets the animator's End
        // flag.
        player.position = new Vector3(9, 0, 0);
        Host.Run(1f);
        Assert.Equal(new[] { "ok", "ok", "finished" }, m_events);
        Assert.True(tree.pianoAnimator.GetBool("End"));
        Assert.Empty(Host.Errors);
    }
}
