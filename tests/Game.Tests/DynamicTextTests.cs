/*
 * Checks FictionRegex substitution of counter and coded-word placeholders, both inside a running
 * dialogue and called directly. Counter and Coded build the placeholder text from a hashed tag
 * name and a key. Dynamic switches a line's private m_hasDynamicText on so its placeholders get
 * replaced. A coded word shows as a code matching s_code until an UpdateCodedWord effect picks a
 * translation. The second test reads a French copy of the story to check that translations follow
 * the story's language and clamp the index.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using StandIn;
using UnityEngine;
using Xunit;
using static DialogueScene;
using static StoryFiles;

// Dynamic text: counter and coded-word placeholders in story lines, and the coded words' translations.
public class DynamicTextTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "dynamic-text-tests-" + Guid.NewGuid());

    public DynamicTextTests()
    {
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
        Story.current = null;   // no story has run yet, as when the game starts
    }

    public void Dispose()
    {
        Directory.Delete(m_folder, true);
        Assert.Empty(Host.Errors);
    }

    static CustomPunchline Dynamic(CustomPunchline line)
    {
        // The flag is private, so it is set by name.
        SetField(line, "m_hasDynamicText", true);
        return line;
    }

    /// <summary>
    /// Builds "&lt;counter H name&gt;", where H is the hash of "counter"; Coded does the same with
    /// "coded".
    /// </summary>
    static string Counter(string name) { return "<counter " + Hash("counter") + " " + name + ">"; }
    static string Coded(string key) { return "<coded " + Hash("coded") + " " + key + ">"; }

    // Alien words: two to four chunks of three letters, a dash maybe before the last.
    static readonly Regex s_code = new Regex("^([A-Z]{3}){1,3}-?[A-Z]{3}$");

    [Fact]
    public void PlaceholdersShowTheCounterValueAndTheCodedWordThenItsTranslation()
    {
        Write(m_folder, "Tests/Dynamic", 1,
            Line("You found coins.", children: new[] { 1 }, tags: new[] { "Start" }, effects: new UpdateCounter { hash = Hash("score"), effectValue = 5, operatorToUse = '+' }),
            Dynamic(Line("You have " + Counter("score") + " coins.", children: new[] { 2 })),
            Dynamic(By("Player", Line("Ask about the " + Coded("water"), true, new[] { 3 }))),
            Line("That is water.", children: new[] { 4 }, effects: new UpdateCodedWord { key = "water", index = 1 }),
            Dynamic(By("Player", Line("Drink the " + Coded("water"), true))));
        DialogueScene scene = DialogueScene.Build("1", "Player");
        scene.Launch("Tests/Dynamic");

        // Once 5 has been added, the counter placeholder reads 5.
        Host.RunUntil(() => scene.Bubble("1") == "You have 5 coins.", 10f);
        Host.RunUntil(() => scene.Choices().Length == 1, 10f);
        string choice = scene.Choices()[0];
        // Cutting off the fixed prefix leaves just the code.
        string code = choice.Substring("Ask about the ".Length);
        Assert.Matches(s_code, code);

        // The player's character says the chosen line, coded word and all, in a bubble.
        scene.Choose(choice);
        Host.RunUntil(() => scene.Bubble("Player") == choice, 10f);
        Host.RunUntil(() => scene.Choices().Length == 1, 10f);
        Assert.Equal("Drink the WATER", scene.Choices()[0]);
        scene.Choose("Drink the WATER");
        Host.RunUntil(() => scene.Bubble("Player") == "Drink the WATER", 10f);
    }

    [Fact]
    public void CodedWordsTakeTheStoryLanguageAndTheClampedTranslation()
    {
        Write(m_folder, "Tests/Words", 1, Line("Start", tags: new[] { "Start" }));
        string file = Path.Combine(m_folder, "Fiction Engine/Files/Tests/Words/Words_");
        File.Copy(file + "0.bytes", file + "1.bytes");   // the story in French
        // Running the enumerator to its end does the whole step without any frame passing.
        IEnumerator moveNext = new Story("Tests/Words", 1, 3).MoveNext(new MoveNextResult());
        while (moveNext.MoveNext()) { }
        // Read before the scene's coded words wake, the singleton is that object, and it stays.
        CodedWords words = Host.Build(() => { var w = new GameObject("Coded Words").AddComponent<CodedWords>(); Assert.Same(w, CodedWords.instance); return w; });
        Assert.True(words != null);

        string code = FictionRegex.Substitute(Coded("water"));
        Assert.Matches(s_code, code);
        // The same key gives the same code on each call.
        Assert.Equal(code, FictionRegex.Substitute(Coded("water")));
        // Index 7 is clamped, per the test's name, and gives "EAU"; index 0 gives "LIQUIDE".
        new UpdateCodedWord { key = "water", index = 7 }.Play();
        Assert.Equal("EAU", FictionRegex.Substitute(Coded("water")));
        new UpdateCodedWord { key = "water", index = 0 }.Play();
        Assert.Equal("the LIQUIDE.", FictionRegex.Substitute("the " + Coded("water") + "."));

        // An unknown key becomes empty text, an unknown placeholder is removed and leaves both
        // spaces around it, and other tags such as <b> and <Xwait=1> stay as they are.
        Assert.Equal("", FictionRegex.Substitute(Coded("nothing")));
        Assert.Equal("a  b", FictionRegex.Substitute("a <other 1 x> b"));
        Assert.Equal("<b>LIQUIDE</b><Xwait=1>", FictionRegex.Substitute("<b>" + Coded("water") + "</b><Xwait=1>"));
    }
}
