/*
 * Runs a full two-file story through a StoryManager component, watching it only through the events
 * that StoryRun records. The test writes both files, starts the manager on the first and chooses
 * lines by their text, and each Choose waits for the next offer or the end. Along the way it
 * checks whose turn it is, a tag and a counter set by effects, and the jump into the second file.
 */
using System;
using System.IO;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using StandIn;
using UnityEngine;
using Xunit;
using static StoryFiles;

public class StoryTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "story-tests-" + Guid.NewGuid());
    StoryRun m_run;

    public StoryTests()
    {
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
        // StoryRun subscribes to the manager's events here, before Start is called, so the first
        // offer is not missed.
        m_run = new StoryRun(Host.Build(() => new GameObject("Story Manager").AddComponent<StoryManager>()));
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    [Fact]
    public void BranchingStoryOffersChoicesAppliesEffectsAndEndsInTheLoadedFile()
    {
        // Objects are indexed in the order given: "Hello" leads to 1 and 2, both answers lead to
        // 3, and "Bye" adds 5 to score and then loads the second file.
        Write(m_folder, "Tests/First", 1,
            Line("Hello", children: new[] { 1, 2 }, tags: new[] { "Start" }),
            Line("Go left", true, new[] { 3 }, null, new ActivateTags { hashedTags = new[] { Hash("left") }, mask = new PlayersMask() }),
            Line("Go right", true, new[] { 3 }),
            Line("Bye", false, null, null, new UpdateCounter { hash = Hash("score"), effectValue = 5, operatorToUse = '+' }, new LoadFile { file = "Tests/Second" }));
        Write(m_folder, "Tests/Second", 1, Line("Second file", tags: new[] { "Start" }));

        m_run.manager.Start("Tests/First", 0, 3);
        Host.RunUntil(() => m_run.offered != null, 5f);
        Assert.Equal(new[] { "Hello" }, m_run.Offered());
        // "Hello" is not player input, so the first offer is not the player's turn.
        Assert.False(m_run.playerTurn);

        m_run.Choose("Hello");
        Assert.Equal(new[] { "Go left", "Go right" }, m_run.Offered());
        Assert.True(m_run.playerTurn);

        m_run.Choose("Go left");
        Assert.True(m_run.story.tags.activeTags.ContainsKey(Hash("left")));
        Assert.Equal(new[] { "Bye" }, m_run.Offered());

        m_run.Choose("Bye");
        Assert.Equal(5, m_run.story.GetCounterValue(Hash("score")));
        // The LoadFile effect of "Bye" moves the story into the second file, whose Start-tagged
        // line is offered next.
        Assert.Equal(new[] { "Second file" }, m_run.Offered());

        m_run.Choose("Second file");
        Assert.True(m_run.ended);
        Assert.Empty(Host.Errors);
    }
}
