/*
 * Drives the game's language switch three ways in one scene and checks that a MultilangText label,
 * TextManager lines and HardCodedMessages all follow it. The scene is built once.
 * OptionsManager.SetLanguage, then an FSM running a SetLanguage action, then Language.Initialise
 * with no stored choice each change the language in turn. Later assertions therefore depend on the
 * state that earlier steps leave behind.
 */
using System;
using System.IO;
using System.Reflection;
using Frankenstein.PlayMaker.Actions;
using Helper.UI;
using StandIn;
using UnityEngine;
using Xunit;

// J3: the language set from the options menu or an FSM switches every kind of game text.
public class LanguageTests
{
    public LanguageTests()
    {
        Host.Reset(Path.Combine(Path.GetTempPath(), "language-tests"));
    }

    [Fact]
    public void SettingTheLanguageSwitchesMultilangTextsLinesAndMessages()
    {
        OptionsManager options = null;
        MultilangText text = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            text = Scenes.Add<MultilangText>("Yes Label");
            // Index 1 picks the label entry that the assertions expect to read "Yes" in English
            // and "Oui" in French.
            text.index = 1;
            Scenes.Add<TextController>("Text Controller");
            options = Scenes.Add<OptionsManager>("Options");
            options.gameObject.AddComponent<PlayMakerFSM>().AddState("Idle");
            options.languagesButtons = new[] { new GameObject("English").transform, new GameObject("French").transform };
            fsm = Scenes.Add<PlayMakerFSM>("Language FSM");
            fsm.AddState("Idle");
            fsm.AddState("English", new SetLanguage { lang = "English" });
            fsm.AddGlobalTransition("ENGLISH", "English");
            fsm.AddState("Done");
            fsm.AddTransition("English", "FINISHED", "Done");
        });
        Host.Step();
        Assert.Equal("English", Language.lang);
        Assert.Equal("Yes", text.text);
        Assert.Equal("Look", TextManager.GetLine(1));
        Assert.Equal("Quit the game?", HardCodedMessages.GetMessage("Quit"));

        options.SetLanguage("French");
        Assert.Equal("Oui", text.text);
        Assert.Equal("Regarder", TextManager.GetLine(1));
        Assert.Equal("Quitter le jeu ?", HardCodedMessages.GetMessage("Quit"));
        // The chosen language's button is scaled to one and the others to half, so button 1
        // (French) is at full size and button 0 at half.
        Assert.Equal(Vector3.one, options.languagesButtons[1].localScale);
        Assert.Equal(Vector3.one * 0.5f, options.languagesButtons[0].localScale);
        Assert.Equal("French", PlayerPrefs.GetString(Language.LanguagePlayerPref));

        fsm.SendEvent("ENGLISH");
        Host.Step();
        Assert.Equal("Yes", text.text);
        Assert.Equal("Look", TextManager.GetLine(1));
        Assert.Equal("Done", fsm.ActiveStateName);

        // Started (no language yet) on a system language the game lacks: the first of its languages.
        options.SetLanguage("French");
        // Writing -1 into the private current index makes Language look as if no language was ever
        // chosen, so Initialise falls back to the system language and then to the first language
        // the game has.
        typeof(Language).GetField("m_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        Application.systemLanguage = SystemLanguage.German;
        Language.Initialise();
        Assert.Equal("English", Language.lang);
        Assert.Equal("Yes", text.text);
        Assert.Empty(Host.Errors);
    }
}
