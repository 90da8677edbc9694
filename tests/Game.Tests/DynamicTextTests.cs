using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using Helper.Serialization;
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
        SetField(line, "m_hasDynamicText", true);
        return line;
    }

    static string Counter(string name) { return "<counter " + Hash("counter") + " " + name + ">"; }
    static string Coded(string key) { return "<coded " + Hash("coded") + " " + key + ">"; }

    // A coded word as the settings show it: upper case in the settings' colour.
    static string Shown(string word)
    {
        var color = (SerializableColor)EngineSettings.instance.fields["Coded Words Color"];
        return "<color=#" + ColorUtility.ToHtmlStringRGB(color.color) + ">" + word + "</color>";
    }

    // Alien words: two to four chunks of three letters, a dash maybe before the last.
    static readonly Regex s_code = new Regex("^([A-Z]{3}){1,3}-?[A-Z]{3}$");
    static string Code(string text) { return Regex.Match(text, "<color=#[0-9A-F]{6}>(.*)</color>").Groups[1].Value; }

    [Fact]
    public void PlaceholdersShowTheCounterValueAndTheCodedWordThenItsTranslation()
    {
        Write(m_folder, "Tests/Dynamic", 1,
            Line("You found coins.", children: new[] { 1 }, tags: new[] { "Start" }, effects: new UpdateCounter { hash = Hash("score"), effectValue = 5, operatorToUse = '+' }),
            Dynamic(Line("You have " + Counter("score") + " coins.", children: new[] { 2 })),
            Dynamic(By("Player", Line("Ask about the " + Coded("water"), true, new[] { 3 }))),
            Line("That is water.", children: new[] { 4 }, effects: new UpdateCodedWord { key = "water", index = 1 }),
            Dynamic(By("Player", Line("Drink the " + Coded("water"), true))));
        // No "Player" character: a bubble cannot say a coloured coded word (TextDisplayer takes the colour tag for a
        // text event it does not have and throws), so the chosen lines are not said.
        DialogueScene scene = DialogueScene.Build("1");
        scene.Launch("Tests/Dynamic");

        Host.RunUntil(() => scene.Bubble("1") == "You have 5 coins.", 10f);
        Host.RunUntil(() => scene.Choices().Length == 1, 10f);
        string code = Code(scene.Choices()[0]);
        Assert.Equal("Ask about the " + Shown(code), scene.Choices()[0]);
        Assert.Matches(s_code, code);

        scene.Choose(scene.Choices()[0]);
        Host.RunUntil(() => scene.Choices().Length == 1, 10f);
        Assert.Equal("Drink the " + Shown("WATER"), scene.Choices()[0]);
    }

    [Fact]
    public void CodedWordsTakeTheStoryLanguageAndTheClampedTranslation()
    {
        Write(m_folder, "Tests/Words", 1, Line("Start", tags: new[] { "Start" }));
        string file = Path.Combine(m_folder, "Fiction Engine/Files/Tests/Words/Words_");
        File.Copy(file + "0.bytes", file + "1.bytes");   // the story in French
        IEnumerator moveNext = new Story("Tests/Words", 1, 3).MoveNext(new MoveNextResult());
        while (moveNext.MoveNext()) { }

        string code = Code(FictionRegex.Substitute(Coded("water")));
        Assert.Matches(s_code, code);
        Assert.Equal(Shown(code), FictionRegex.Substitute(Coded("water")));
        new UpdateCodedWord { key = "water", index = 7 }.Play();
        Assert.Equal(Shown("EAU"), FictionRegex.Substitute(Coded("water")));
        new UpdateCodedWord { key = "water", index = 0 }.Play();
        Assert.Equal("the " + Shown("LIQUIDE") + ".", FictionRegex.Substitute("the " + Coded("water") + "."));

        Assert.Equal(Shown(""), FictionRegex.Substitute(Coded("nothing")));
        Assert.Equal("a  b", FictionRegex.Substitute("a <other 1 x> b"));
    }
}
