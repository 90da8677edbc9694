/*
 * Writes small story files into a temporary resources folder with StoryFiles, launches them
 * through a StoryManager wrapped in a StoryRun, and picks lines by their text to check what each
 * effect does to the story's tags, counters, choices and buttons. A single StoryRun serves every
 * Launch within a test, so global tags and counters carried from one run are visible in the next.
 * Lines link to others by their position in the file, counted from 0. Dispose removes the folder
 * and checks that no errors were logged, so each test's error check happens there.
 */
using System;
using System.IO;
using System.Linq;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static StoryFiles;

// The effects the selected lines carry, the global objects, events and emotions handed to stories,
// the per-file state of a story and killing it.
public class StoryEffectTests : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps parallel tests from sharing story files.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "story-effects-" + Guid.NewGuid());
    StoryRun m_run;

    public StoryEffectTests()
    {
        Host.Reset(m_folder);
        // Registering the folder as resources lets stories load the files Write puts there.
        Host.AddResourcesFolder(m_folder);
    }

    public void Dispose()
    {
        // Deleting recursively also removes the Effects subfolders that Write creates.
        Directory.Delete(m_folder, true);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// A mask from the parameterless PlayersMask constructor.
    /// </summary>
    static PlayersMask All { get { return new PlayersMask(); } }
    static int[] H(params string[] tags) { return tags.Select(Hash).ToArray(); }

    // Launches the file as a FictionStory does, with a plain story manager, and waits for the first choices.
    FictionStory Launch(string file)
    {
        FictionStory story = Host.Build(() =>
        {
            // The manager is created once and reused by later launches in the same test.
            if (m_run == null)
                m_run = new StoryRun(new GameObject("Story Manager").AddComponent<StoryManager>());
            var s = new GameObject("Story").AddComponent<FictionStory>();
            s.file = file;
            s.activateForceButton = false;
            return s;
        });
        // Clearing offered first makes RunUntil wait for this launch's choices rather than stale
        // ones, failing after 5 s.
        m_run.offered = null;
        story.Launch();
        Host.RunUntil(() => m_run.offered != null, 5f);
        return story;
    }

    bool Has(string tag) { return m_run.story.tags.activeTags.ContainsKey(Hash(tag)); }
    int Count(params string[] tags) { return tags.Count(Has); }
    int Value(string counter) { return m_run.story.GetCounterValue(Hash(counter)); }

    [Fact]
    public void TagEffectsMaxPunchlinesAndPlayerSwitchChangeTheStory()
    {
        string[] abc = { "a", "b", "c" }, xyz = { "x", "y", "z" };
        Write(m_folder, "Effects/Tags", 2,
            Line("Begin", false, new[] { 1 }, new[] { "Start" },
                new ActivateTags { hashedTags = H(abc), mask = All },
                new ActivateTagsAmongst { hashedTags = H(xyz), number = 2, mask = All },
                new ActivateTagsRandom { hashedTags = H("r"), percent = 1, mask = All },
                new ActivateTagsRandom { hashedTags = H("s"), percent = 0, mask = All },
                new DeactivateTagsRandom { hashedTags = H(xyz), percent = 0, mask = All }),
            Line("Next", true, new[] { 2, 3, 4 }, null,
                new DeactivateTagsAmongst { hashedTags = H(abc), number = 2, mask = All },
                new DeactivateTags { hashedTags = H("x", "y"), mask = All },
                new DeactivateTagsRandom { hashedTags = H("z"), percent = 1, mask = All },
                new BanishTags { hashedTags = H("r"), mask = All },
                new ActivateTags { hashedTags = H("r"), mask = All },
                new SetMaxPunchlines { number = 2 }, new PreventPlayerSwitch()),
            Line("One", true), Line("Two", true), Line("Three", true));

        Launch("Effects/Tags");
        m_run.Choose("Begin");
        Assert.Equal(3, Count(abc));
        Assert.Equal(2, Count(xyz));
        // Percent 1 activated r and percent 0 left s off; the percent-0 deactivation kept all of
        // x, y and z that Amongst activated.
        Assert.True(Has("r"));
        Assert.False(Has("s"));

        m_run.Choose("Next");
        Assert.Equal(1, Count(abc));
        Assert.Equal(0, Count(xyz));
        // r was banished and then activated again in the same line, and it stays off.
        Assert.False(Has("r"));
        // Three lines follow Next, but SetMaxPunchlines caps the offer at 2, and
        // PreventPlayerSwitch keeps player 0.
        Assert.Equal(2, m_run.offered.Length);
        Assert.Equal(0, m_run.story.currentPlayer);
    }

    [Fact]
    public void CounterEffectsAndDelayedEffectsUpdateTheStoryCounters()
    {
        Write(m_folder, "Effects/Counters", 1,
            Line("Begin", false, new[] { 1 }, new[] { "Start" },
                new ActivateCounter { hash = Hash("hp"), effectValue = 5, behavior = 'c', min = 0, max = 10 },
                new ActivateCounter { hash = Hash("copy"), effectValue = Hash("hp"), valueIsCounter = true },
                new UpdateCounter { hash = Hash("hp"), effectValue = 20, operatorToUse = '+', delayed = 2 }),
            Line("Wait", true, new[] { 2 }),
            Line("Again", true, new[] { 3 }),
            Line("Drop", false, null, null, new DeactivateCounters { hashedCounters = H("hp", "copy") }));

        Launch("Effects/Counters");
        m_run.Choose("Begin");
        Assert.Equal(5, Value("hp"));
        // With valueIsCounter, effectValue is read as a counter hash, so copy takes hp's current
        // 5.
        Assert.Equal(5, Value("copy"));
        m_run.Choose("Wait");
        // The delayed update has not applied after one more choice.
        Assert.Equal(5, Value("hp"));
        m_run.Choose("Again");
        // By the second choice it has: 5 + 20 = 25, held to the counter's max of 10.
        Assert.Equal(10, Value("hp"));
        m_run.Choose("Drop");
        Assert.False(m_run.story.counters.GetCountervalue(Hash("hp"), out _));
        Assert.False(m_run.story.counters.GetCountervalue(Hash("copy"), out _));
    }

    [Fact]
    public void GlobalTagsAndCountersReachTheRunningStoryAndEachNewOne()
    {
        // Begin needs Start and the absence of g; Rich needs Start and g, so which one is offered
        // depends on the global tags.
        Write(m_folder, "Effects/Global", 1,
            Line("Begin", false, null, new[] { "Start", "!g" },
                new ActivateGlobalTags { hashedTags = H("g", "h") },
                new UpdateGlobalCounter { hash = Hash("gold"), effectValue = 3, operatorToUse = '=' },
                new UpdateGlobalCounter { hash = Hash("gold"), effectValue = 4, operatorToUse = '+' },
                new UpdateGlobalCounter { hash = Hash("gone"), effectValue = 1, operatorToUse = '=' },
                new DeactivateGlobalTags { hashedTags = H("h") },
                new DeactivateGlobalCounters { hashedCounters = H("gone") },
                new UpdateGlobalCounter { hash = Hash("copy"), effectValue = Hash("gold"), valueIsCounter = true, operatorToUse = '=' }),
            Line("Rich", false, null, new[] { "Start", "g" }));

        Launch("Effects/Global");
        Assert.Equal(new[] { "Begin" }, m_run.Offered());
        m_run.Choose("Begin");
        Assert.True(Has("g"));
        Assert.False(Has("h"));
        // gold is set to 3 and then has 4 added, giving 7; gone is set and then removed.
        Assert.Equal(7, Value("gold"));
        // Begin links to nothing, so the story ends after it.
        Assert.True(m_run.ended);

        Launch("Effects/Global");
        // The second launch sees the global g, so Rich is offered instead of Begin.
        Assert.Equal(new[] { "Rich" }, m_run.Offered());
        Assert.Equal(7, Value("gold"));
        Assert.False(m_run.story.counters.GetCountervalue(Hash("gone"), out _));
        // copy received gold's 7 through valueIsCounter, and it keeps that value in the next
        // story.
        Assert.Equal(7, Value("copy"));

        // Clearing the global objects also takes g and gold out of the running story.
        FictionGlobalObjects.instance.ClearAllTagsAndCounters();
        Assert.False(Has("g"));
        Assert.False(m_run.story.counters.GetCountervalue(Hash("gold"), out _));
    }

    [Fact]
    public void FiredEventsReachTheirListenersEmotionsBecomeCountersAndSceneEffectsChangeTheButtons()
    {
        var unblock = new UnblockDisruptionPunchline { hashedTag = Hash("stop") };
        // m_text is set via SetField, and the test expects that text as the offered choice.
        DialogueScene.SetField(unblock, "m_text", "Stop!");
        FictionObject scared = Line("I am scared.", false, new[] { 3 }, null, new FireEvent { eventName = "bell" });
        // scared applies only when Fear is above 30 and calm only when it is below 30; the
        // emotions below set Fear to 40, so only scared can follow Listen.
        scared.counters = new[] { new Counter { hash = Hash("Fear"), symbol = '>', value = 30 } };
        FictionObject calm = Line("I am calm.");
        calm.counters = new[] { new Counter { hash = Hash("Fear"), symbol = '<', value = 30 } };
        // Listen links to 1 and 2, scared and calm; scared links to 3, Go on.
        Write(m_folder, "Effects/Scene", 1, Line("Listen.", false, new[] { 1, 2 }, new[] { "Start" },
            new FireEvent { eventName = "door" }, new SetForceButtonActive { value = false }, unblock), scared, calm,
            Line("Go on.", false, null, null, new RemoveDisruptionPunchline { hashedTag = Hash("stop") }));
        DialogueScene scene = DialogueScene.Build("1");
        int doors = 0, bells = 0;
        Host.Build(() =>
        {
            var emotions = new GameObject("Emotions").AddComponent<EmotionCollection>();
            emotions.states = new[] { new ProgressiveState("Fear") };
            emotions.states[0].value = 40;
            emotions.gameObject.AddComponent<FictionEmotions>();
            // One listener per event name; each raises only its own counter.
            foreach (string name in new[] { "door", "bell" })
            {
                var listener = new GameObject(name).AddComponent<FictionEventListener>();
                listener.eventName = name;
                listener.onEventFired = new UnityEvent();
                listener.onEventFired.AddListener(() => { if (name == "door") doors++; else bells++; });
            }
        });
        scene.Launch("Effects/Scene");

        Host.RunUntil(() => scene.Bubble("1") == "Listen.", 10f);
        Assert.Equal(1, doors);
        Assert.Equal(0, bells);
        // FireEvent reached the door listener once, and SetForceButtonActive hid the force button.
        Assert.False(scene.forceButton.gameObject.activeSelf);
        Host.RunUntil(() => scene.Choices().Length > 0, 10f);
        // The unblock effect offers its Stop! text as the only choice, and it stays offered while
        // scared plays.
        Assert.Equal(new[] { "Stop!" }, scene.Choices());
        Host.RunUntil(() => scene.Bubble("1") == "I am scared.", 10f);
        Assert.Equal(1, bells);
        Assert.Equal(new[] { "Stop!" }, scene.Choices());
        Host.RunUntil(() => scene.Bubble("1") == "Go on.", 10f);
        // RemoveDisruptionPunchline in Go on takes Stop! away.
        Assert.Empty(scene.Choices());
        Host.RunUntil(() => scene.ended, 10f);
        // With Fear at 40 the calm line is never shown.
        Assert.DoesNotContain("I am calm.", Host.TextLog);
    }

    [Fact]
    public void ReturningToAFileKeepsItsUsedLinesAndAStoryKilledWhileLoadingStaysDead()
    {
        FictionObject begin = Line("Begin", true, new[] { 2 }, new[] { "Start" });
        begin.onlyOnce = true;
        // Begin, a once-only line, links to Visit B; Back needs both Start and the back tag that B
        // sets.
        Write(m_folder, "Effects/A", 1, begin, Line("Back", true, new[] { 2 }, new[] { "Start", "back" }),
            Line("Visit B", false, null, null, new LoadFile { file = "Effects/B" }));
        Write(m_folder, "Effects/B", 1, Line("In B", false, null, new[] { "Start" },
            new ActivateTags { hashedTags = H("back"), mask = All }, new LoadFile { file = "Effects/A" }));

        FictionStory story = Launch("Effects/A");
        Assert.Equal(new[] { "Begin" }, m_run.Offered());
        m_run.Choose("Begin");
        m_run.Choose("Visit B");
        m_run.Choose("In B");
        // Coming back from B, Begin stays used, while Back is now allowed by the back tag set in
        // B.
        Assert.Equal(new[] { "Back" }, m_run.Offered());

        m_run.Choose("Back");
        // Selecting through the manager without waiting, then killing at once, kills the story
        // while Visit B loads file B.
        m_run.manager.Select(m_run.offered[0]);
        m_run.offered = null;
        story.Kill();
        Host.Run(1f);
        Assert.True(m_run.killed);
        // The kill holds: no new choices arrive during the next second.
        Assert.Null(m_run.offered);
        Launch("Effects/A");
        // A new launch of A offers the once-only Begin again.
        Assert.Equal(new[] { "Begin" }, m_run.Offered());
    }
}
