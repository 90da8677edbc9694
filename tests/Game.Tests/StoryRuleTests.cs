/*
 * Tests the rules by which a Story picks the objects it offers, with no StoryManager involved.
 * Each test writes a story file into its own temporary folder, opens it as a Story and pumps the
 * MoveNext coroutine to its end by hand to read what is offered. Between turns the tests change
 * tags, counters, players, priorities and limits on the Story, then check how the offered texts
 * change. The last test corrupts a file that an effect loads and expects the error to come out of
 * the coroutine.
 */
using System;
using System.IO;
using System.Linq;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using StandIn;
using UnityEngine;
using Xunit;
using static StoryFiles;

// The rules of Story.MoveNext: which objects are offered next.
public class StoryRuleTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder, and Dispose
    /// deletes it with everything under it.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "story-rules-" + Guid.NewGuid());

    public StoryRuleTests()
    {
        // The host is reset before the folder is registered, and the tests expect Story to find
        // the files that Write puts under this folder.
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    /// <summary>
    /// Each call rewrites the same "Rules/File", so a test sees only the objects of its last Open;
    /// the fourth argument false keeps the offered order unshuffled.
    /// </summary>
    Story Open(short players, int maxPunchlines, params FictionObject[] objects)
    {
        Write(m_folder, "Rules/File", players, objects);
        return new Story("Rules/File", 0, maxPunchlines, false);
    }

    /// <summary>
    /// Runs the whole coroutine at once, ignoring what it yields. Each call is one full turn
    /// computed from the story's current state, so calling it twice without a Select still gives a
    /// fresh answer.
    /// </summary>
    static string[] Next(Story story)
    {
        var output = new MoveNextResult();
        var routine = story.MoveNext(output);
        while (routine.MoveNext()) { }
        return output.result.Select(o => o.ToString()).ToArray();
    }

    /// <summary>
    /// Puts "Start" before the given tags, and every object built this way is offered on the first
    /// turn; a tag written as "!key" becomes the inverse tag of "key" through Line.
    /// </summary>
    static FictionObject Choice(string text, params string[] tags) { return Line(text, true, null, new[] { "Start" }.Concat(tags).ToArray()); }

    [Fact]
    public void TagsAndInverseTagsDecideWhatIsOffered()
    {
        // No tag is active, so "needs key" is left out while "without key" (inverse key) and
        // "plain" are offered, in file order.
        Story story = Open(1, 5, Choice("needs key", "key"), Choice("without key", "!key"), Choice("plain"));
        Assert.Equal(new[] { "without key", "plain" }, Next(story));

        story.AddTags(new[] { Hash("key") }, new PlayersMask());
        Assert.Equal(new[] { "needs key", "plain" }, Next(story));

        // The banish holds even though "key" is added again straight after, so the offer goes back
        // to the no-key set.
        story.BanishTags(new[] { Hash("key") }, new PlayersMask());
        story.AddTags(new[] { Hash("key") }, new PlayersMask());
        Assert.Equal(new[] { "without key", "plain" }, Next(story));
    }

    [Fact]
    public void CounterConditionsNeedTheCounterAndItsComparison()
    {
        FictionObject rich = Choice("rich");
        rich.counters = new[] { new Counter { hash = Hash("gold"), symbol = '>', value = 2 } };
        Story story = Open(1, 5, rich, Choice("always"));
        // "rich" needs gold > 2, and with no gold counter at all it is not offered.
        Assert.Equal(new[] { "always" }, Next(story));

        // Gold is now 2, and 2 > 2 is false, so the offer stays the same.
        story.AddCounter(Hash("gold"), 2, false);
        Assert.Equal(new[] { "always" }, Next(story));

        // 2 + 1 = 3 > 2, so "rich" joins the offer ahead of "always", following file order.
        story.UpdateCounter(Hash("gold"), 1, false, '+');
        Assert.Equal(new[] { "rich", "always" }, Next(story));

        story.UpdateCounter(Hash("gold"), 0, false, '÷');   // dividing by zero leaves the counter as it is
        Assert.Equal(new[] { "rich", "always" }, Next(story));
    }

    [Fact]
    public void AnObjectPlayableOnceIsNotOfferedAgain()
    {
        // Its children are indices 0 (itself) and 1 ("other"); after it is played, onlyOnce drops
        // index 0, which leaves only "other".
        FictionObject once = Line("once", true, new[] { 0, 1 }, new[] { "Start" });
        once.onlyOnce = true;
        Story story = Open(1, 5, once, Line("other", true));
        Next(story);
        story.Select(story.fictionObjects[0]);
        Assert.Equal(new[] { "other" }, Next(story));
    }

    [Fact]
    public void PlayerMasksKeepEachChoiceForItsPlayerAndTurnsMoveOn()
    {
        FictionObject first = Choice("for player 0");
        // Mask bits select players: value 1 lets only player 0 see the line and value 2 only
        // player 1.
        first.mask = new PlayersMask { value = 1 };
        first.children = new[] { 0, 1 };
        FictionObject second = Choice("for player 1");
        second.mask = new PlayersMask { value = 2 };
        Story story = Open(2, 5, first, second);

        Assert.Equal(new[] { "for player 0" }, Next(story));
        Assert.Equal(0, story.currentPlayer);

        // Selecting on player 0's turn passes the turn to player 1, and of the two children only
        // the one masked for player 1 is offered.
        story.Select(story.fictionObjects[0]);
        Assert.Equal(1, story.currentPlayer);
        Assert.Equal(new[] { "for player 1" }, Next(story));

        // With the switch turned off, the turn stays with player 1 after this select.
        story.switchPlayerNextTurn = false;
        story.Select(story.fictionObjects[1]);
        Assert.Equal(1, story.currentPlayer);

        // Answers for a player the story doesn't have are offered to nobody.
        Write(m_folder, "Rules/Alone", 1, second);
        Assert.Empty(Next(new Story("Rules/Alone", 0, 5, false)));
    }

    [Fact]
    public void HigherPriorityComesFirstAndOnlyMaxPunchlinesAreKept()
    {
        FictionObject low = Choice("low"), high = Choice("high"), middle = Choice("middle");
        // "low" keeps its default priority; with a limit of 2 the two highest, 3 then 2, are kept.
        high.priority = 3;
        middle.priority = 2;
        Story story = Open(1, 2, low, high, middle);
        Assert.Equal(new[] { "high", "middle" }, Next(story));

        // The limit is read on each turn, so raising it on an open story lets "low" back in on the
        // very next call.
        story.maxPunchlines = 3;
        Assert.Equal(new[] { "high", "middle", "low" }, Next(story));

        // Shuffled answers come in another order from turn to turn.
        Story shuffled = new Story("Rules/File", 0, 3, true);
        Assert.True(Enumerable.Range(0, 10).Select(i => string.Join(",", Next(shuffled))).Distinct().Count() > 1);
    }

    [Fact]
    public void AFileFailingToLoadInTheBackgroundStopsTheStoryWithItsError()
    {
        // A valid file is written first, and then only its objects file is overwritten with bytes
        // the test expects not to load.
        Write(m_folder, "Rules/Broken", 1, Line("never"));
        File.WriteAllBytes(Path.Combine(m_folder, "Fiction Engine/Files/Rules/Broken/Broken_0.bytes"), new byte[] { 0xFF, 0xFF, 0xFF });
        // The only object is a player line whose LoadFile effect points at the broken file, so
        // selecting it starts the background load.
        Story story = Open(1, 5, Line("go", true, null, new[] { "Start" }, new LoadFile { file = "Rules/Broken" }));
        Next(story);
        story.Select(story.fictionObjects[0]);
        // Up to 500 steps, 2 ms apart, give the background load time to fail; the error must come
        // out of this enumerator rather than being skipped.
        var routine = story.MoveNext(new MoveNextResult());
        Assert.ThrowsAny<Exception>(() => { for (int i = 0; i < 500 && routine.MoveNext(); i++) System.Threading.Thread.Sleep(2); });
    }
}
