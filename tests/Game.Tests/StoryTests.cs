using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using StandIn;
using UnityEngine;
using Xunit;
using static StoryFiles;

public class StoryTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "story-tests-" + Guid.NewGuid());
    StoryManager m_manager;
    Story m_story;
    IFictionObject[] m_offered;
    bool m_playerTurn, m_ended;

    public StoryTests()
    {
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
        m_manager = Host.Build(() => new GameObject("Story Manager").AddComponent<StoryManager>());
        m_manager.onNewStory += s => m_story = s;
        m_manager.onMoveNext += (objs, playerTurn) => { m_offered = objs; m_playerTurn = playerTurn; };
        m_manager.onEndStory += () => m_ended = true;
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    string[] Offered() { return m_offered.Select(o => o.ToString()).OrderBy(s => s).ToArray(); }

    void Choose(string text)
    {
        IFictionObject chosen = m_offered.Single(o => o.ToString() == text);
        m_offered = null;
        m_manager.Select(chosen);
        Host.RunUntil(() => m_offered != null || m_ended, 5f);
    }

    [Fact]
    public void BranchingStoryOffersChoicesAppliesEffectsAndEndsInTheLoadedFile()
    {
        Write(m_folder, "Tests/First", 1,
            Line("Hello", children: new[] { 1, 2 }, tags: new[] { "Start" }),
            Line("Go left", true, new[] { 3 }, null, new ActivateTags { hashedTags = new[] { Hash("left") }, mask = new PlayersMask() }),
            Line("Go right", true, new[] { 3 }),
            Line("Bye", false, null, null, new UpdateCounter { hash = Hash("score"), effectValue = 5, operatorToUse = '+' }, new LoadFile { file = "Tests/Second" }));
        Write(m_folder, "Tests/Second", 1, Line("Second file", tags: new[] { "Start" }));

        m_manager.Start("Tests/First", 0, 3);
        Host.RunUntil(() => m_offered != null, 5f);
        Assert.Equal(new[] { "Hello" }, Offered());
        Assert.False(m_playerTurn);

        Choose("Hello");
        Assert.Equal(new[] { "Go left", "Go right" }, Offered());
        Assert.True(m_playerTurn);

        Choose("Go left");
        Assert.True(m_story.tags.activeTags.ContainsKey(Hash("left")));
        Assert.Equal(new[] { "Bye" }, Offered());

        Choose("Bye");
        Assert.Equal(5, m_story.GetCounterValue(Hash("score")));
        Assert.Equal(new[] { "Second file" }, Offered());

        Choose("Second file");
        Assert.True(m_ended);
        Assert.Empty(Host.Errors);
    }
}
