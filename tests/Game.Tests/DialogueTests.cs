/*
 * Checks dialogue playback through DialogueScene, which builds characters by VPID along with their
 * speech bubbles, choice buttons, force button and delayer. Scene writes the given story objects
 * to Tests/Dialogue in a temporary Resources folder and builds the scene, and Play also launches
 * it. Actions runs FSM actions once in a new state. When steps frames until a condition holds and
 * returns Time.time, so tests can measure the time between display events. Dispose restores the
 * static text speed multiplier, deletes the folder and asserts that no errors were logged during
 * the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using Xunit;
using static DialogueScene;
using static StoryFiles;

// Dialogue on screen: story lines in the speakers' bubbles, choices as buttons, the force button, disruptions,
// animator effects and the narration actions.
public class DialogueTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "dialogue-tests-" + Guid.NewGuid());

    public DialogueTests()
    {
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
    }

    public void Dispose()
    {
        // speedMultiplicator is static and the narration test sets it to 2, so it goes back to 1
        // after every test.
        TextDisplayer.speedMultiplicator = 1f;
        Directory.Delete(m_folder, true);
        Assert.Empty(Host.Errors);
    }

    DialogueScene Scene(string[] vpids, params FictionObject[] objects)
    {
        // The children lists count the objects in the order given here, starting from 0.
        Write(m_folder, "Tests/Dialogue", 1, objects);
        return DialogueScene.Build(vpids);
    }

    DialogueScene Play(string[] vpids, params FictionObject[] objects)
    {
        DialogueScene scene = Scene(vpids, objects);
        scene.Launch("Tests/Dialogue");
        return scene;
    }

    static void Actions(params FsmStateAction[] actions)
    {
        // The FSM has a single "Start" state, and one Step runs its actions.
        Host.Build(() => new GameObject("FSM").AddComponent<PlayMakerFSM>().AddState("Start", actions));
        Host.Step();
    }

    // Runs frames until the condition holds and gives the time it held.
    static float When(Func<bool> condition)
    {
        // Waits up to 10 s of game time, then reads the clock at the frame the condition held.
        Host.RunUntil(condition, 10f);
        return Time.time;
    }

    [Fact]
    public void StoryLinesGoToTheSpeakersBubblesAndAClickedChoiceGoesOn()
    {
        DialogueScene scene = Play(new[] { "1", "2", "Player" },
            Line("Hello there.</cut>How are you?", children: new[] { 1, 2 }, tags: new[] { "Start" }),
            By("Player", Line("Fine", true, new[] { 3 })),
            By("Player", Line("Bad", true, new[] { 3 })),
            By("2", Line("Good to hear.")));

        // "</cut>" splits the line into two bubbles, and no choices appear until the second bubble
        // is shown, while the force button stays visible.
        When(() => scene.Bubble("1") == "Hello there.");
        Assert.Empty(scene.Choices());
        Assert.Contains(scene.forceButton, Host.VisibleButtons());
        When(() => scene.Bubble("1") == "How are you?");
        When(() => scene.Choices().Length > 0);
        // The choice buttons come in no fixed order, so they are sorted before the comparison.
        Assert.Equal(new[] { "Bad", "Fine" }, scene.Choices().OrderBy(c => c));

        scene.Choose("Fine");
        Assert.Empty(scene.Choices());
        When(() => scene.Bubble("Player") == "Fine");
        When(() => scene.Bubble("2") == "Good to hear.");
        // The scene ends after the last line, hides the force button and later clears the bubble.
        Assert.True(scene.ended);
        Assert.DoesNotContain(scene.forceButton, Host.VisibleButtons());
        When(() => scene.Bubble("2") == "");
    }

    [Fact]
    public void ALineWhoseSpeakerHasNoCharacterIsSkipped()
    {
        // Speaker "9" has no character here, so its line is skipped without reaching TextLog and
        // the story goes on to its child.
        DialogueScene scene = Play(new[] { "1" }, By("9", Line("Nobody says this.", children: new[] { 1 }, tags: new[] { "Start" })), Line("Next."));
        When(() => scene.Bubble("1") == "Next.");
        Assert.True(scene.ended);
        Assert.DoesNotContain("Nobody says this.", Host.TextLog);
    }

    [Fact]
    public void LongLinesAreCutIntoBubblesWithoutLosingText()
    {
        DialogueScene scene = Scene(new[] { "1" }, Line("Hi. Ho.</cut>One, two, three. Four five six! Seven eight nine?", tags: new[] { "Start" }));
        // With 20 characters at most, the 48-character second part splits at its sentence ends
        // into pieces of 16, 14 and 17 characters, since any two of them joined would pass 20.
        scene.characters["1"].bubble.maxCharacters = 20;
        var shown = new List<string>();
        scene.characters["1"].bubble.displayer.displayed += () => shown.Add(scene.Bubble("1"));
        // The scene is launched only after subscribing, so the first bubble is recorded too.
        scene.Launch("Tests/Dialogue");

        When(() => shown.Count == 4 && scene.Bubble("1") == "");
        Assert.Equal(new[] { "Hi. Ho.", "One, two, three.", "Four five six!", "Seven eight nine?" }, shown);
    }

    [Fact]
    public void LettersAppearAtTheTaggedSpeedAndWaitWithTheSpeakerPaused()
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so this checks that the "0.5" in the wait tag is
        // read the same under any culture; the finally block restores the culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");   // a decimal comma
        try { LettersAppear(); } finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    void LettersAppear()
    {
        // Letters before the tags take speeds[1] each, and letters after them take speeds[2], as
        // the checks below expect.
        DialogueScene scene = Play(new[] { "1" }, Line("abcdef<Xwait=0.5><Xspeed=3>ghijkl", tags: new[] { "Start" }));
        Animator animator = scene.characters["1"].GetComponent<Animator>();
        float[] speeds = (float[])EngineSettings.instance.fields["Text Scrolling Speeds"];

        float start = When(() => scene.Bubble("1") == "a");
        Assert.True(animator.GetBool("Speak"));
        float sixth = When(() => scene.Bubble("1") == "abcdef");
        // From "a" to "f" there are five letter steps of speeds[1] each, allowed to be one frame
        // off either way.
        Assert.InRange(sixth - start, 5 * speeds[1] - Host.FrameTime, 5 * speeds[1] + Host.FrameTime);
        Host.Step();
        // Speak is on while letters appear, Pause is on during the wait, and Silent turns on once
        // the line is done.
        Assert.True(animator.GetBool("Pause"));

        float seventh = When(() => scene.Bubble("1").StartsWith("abcdefg"));
        // "g" appears 0.5 s after "f", up to three frames late.
        Assert.InRange(seventh - sixth, 0.5f, 0.5f + 3 * Host.FrameTime);
        Assert.False(animator.GetBool("Pause"));
        Assert.False(animator.GetBool("Silent"));
        float last = When(() => scene.Bubble("1") == "abcdefghijkl");
        Assert.InRange(last - seventh, 5 * speeds[2] - Host.FrameTime, 5 * speeds[2] + Host.FrameTime);
        Assert.True(animator.GetBool("Silent"));
    }

    [Fact]
    public void TimedLinesMoveOnByTheirDelayAndThenOfferTheChoices()
    {
        CustomPunchline first = Line("First.", children: new[] { 1 }, tags: new[] { "Start" }), second = Line("Second.", children: new[] { 2 });
        // With a one-second delay on each line, the second line starts 1 s after the first, and
        // the choices appear 1 s after that.
        first.delay = second.delay = 1f;
        DialogueScene scene = Play(new[] { "1" }, first, second, Line("Go on", true));

        float start = When(() => scene.Bubble("1") == "F");
        float next = When(() => scene.Bubble("1") == "S");
        Assert.InRange(next - start, 1f - Host.FrameTime, 1f + Host.FrameTime);
        float choices = When(() => scene.Choices().Length == 1);
        Assert.InRange(choices - next, 1f - Host.FrameTime, 1f + Host.FrameTime);
    }

    [Fact]
    public void WaitForClickHoldsEachBubbleUntilTheForceButtonIsClicked()
    {
        DialogueScene scene = Scene(new[] { "1", "2" },
            Line("First.</cut>Second.", children: new[] { 1 }, tags: new[] { "Start" }), By("2", Line("Third.")));
        // The action switches the delayer to wait-for-click before the scene is launched.
        Actions(new ActivateWaitForClickDelayerMode());
        Assert.True(scene.delayer.waitForClick);
        scene.Launch("Tests/Dialogue");

        When(() => scene.Bubble("1") == "First.");
        // Three idle seconds do not move the story on.
        Host.Run(3f);
        Assert.Equal("First.", scene.Bubble("1"));
        Assert.Equal("", scene.Bubble("2"));

        // The first click moves on from the finished bubble and "S" shows a frame later. The
        // second click, given while letters are still scrolling, shows all of "Second." at once.
        // The third click clears speaker 1 and passes the turn to speaker 2.
        Host.Click(scene.forceButton);
        Host.Step();
        Assert.Equal("S", scene.Bubble("1"));
        Host.Click(scene.forceButton);
        Assert.Equal("Second.", scene.Bubble("1"));
        Host.Run(3f);
        Assert.Equal("", scene.Bubble("2"));

        Host.Click(scene.forceButton);
        Assert.Equal("", scene.Bubble("1"));
        When(() => scene.Bubble("2") == "Third.");
    }

    [Fact]
    public void ADisruptionButtonInterruptsTheStoryWithTheTaggedLine()
    {
        var unblock = new UnblockDisruptionPunchline { hashedTag = Hash("stop") };
        // m_text is written through SetField, which sets it by name.
        SetField(unblock, "m_text", "Stop!");
        DialogueScene scene = Play(new[] { "1", "Player" },
            Line("Listen to me.", children: new[] { 1 }, tags: new[] { "Start" }, effects: new Effect[] { new SetDisruptionPunchlines { punchlines = new[] { 3 } }, unblock }),
            Line("It began long ago.", children: new[] { 2 }),
            Line("In a far land."),
            Line("Fine, I stop.", tags: new[] { "stop" }));

        When(() => scene.Choices().Length > 0);
        Assert.Equal(new[] { "Stop!" }, scene.Choices());
        Host.Step();
        Assert.Equal("I", scene.Bubble("1"));

        scene.Choose("Stop!");
        Assert.Empty(scene.Choices());
        When(() => scene.Bubble("Player") == "Stop!");
        When(() => scene.Bubble("1") == "Fine, I stop.");
        Assert.True(scene.ended);
        Host.Run(3f);
        Assert.DoesNotContain("In a far land.", Host.TextLog);
    }

    [Fact]
    public void AnimatorEffectsSetTriggersAndBoolsOnTheCharacterWithTheirVPID()
    {
        // The trigger goes to VPID "2" at once, while the bool goes to VPID "1" after a 0.5 s
        // delay.
        DialogueScene scene = Play(new[] { "1", "2" }, Line("Look.", tags: new[] { "Start" }, effects: new Effect[] {
            new SetTrigger { VPID = "2", id = Hash("Wave") }, new SetBool { VPID = "1", delay = 0.5f, id = Hash("Sit"), value = true } }));
        Animator first = scene.characters["1"].GetComponent<Animator>(), second = scene.characters["2"].GetComponent<Animator>();
        float launched = Time.time;

        Host.Step();
        // Only the animator of the named VPID gets the trigger.
        Assert.True(second.GetBool(Hash("Wave")));
        Assert.False(first.GetBool(Hash("Wave")));
        Assert.False(first.GetBool(Hash("Sit")));
        float set = When(() => first.GetBool(Hash("Sit")));
        // The bool comes on 0.5 s after launch, up to two frames late.
        Assert.InRange(set - launched, 0.5f, 0.5f + 2 * Host.FrameTime);
        Assert.False(second.GetBool(Hash("Sit")));
    }

    [Fact]
    public void NarrationActionsTurnTheNarratorBlackInTheMiddleAndSlowItsLetters()
    {
        DialogueScene scene = Scene(new[] { "Narrator" }, By("Narrator", Line("abcdef", tags: new[] { "Start" })));
        SpeechBubble narrator = scene.characters["Narrator"].bubble;
        // The bubble starts at y -300, so the move to the middle shows as y becoming 0.
        narrator.rectTransform.anchoredPosition = new Vector2(10f, -300f);
        // Black text with the middle position turns off the text shadow, and a multiplier of 2
        // doubles the time per letter, making the check below five steps of speeds[1] * 2.
        Actions(new SetNarrationTextSettings { _color = SetNarrationTextSettings.color.Black, _position = SetNarrationTextSettings.Position.Middle },
                new SetSpeedTextMultiplicator { multiplicatorValue = 2f });
        scene.Launch("Tests/Dialogue");

        Assert.Equal(0f, narrator.rectTransform.anchoredPosition.y);
        Assert.False(narrator.displayer.GetComponent<SetTextShadow>().enabled);
        float start = When(() => scene.Bubble("Narrator") == "a");
        float end = When(() => scene.Bubble("Narrator") == "abcdef");
        float speed = ((float[])EngineSettings.instance.fields["Text Scrolling Speeds"])[1] * 2f;
        Assert.InRange(end - start, 5 * speed - Host.FrameTime, 5 * speed + Host.FrameTime);
        Assert.Equal(Color.black, narrator.displayer.textComponent.color);
    }
}
