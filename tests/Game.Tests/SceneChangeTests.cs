/*
 * Tests scene loading from boot onward. The constructor resets Host on a temp folder that also
 * serves as a Resources folder, registers the shared scenes plus "Second" and "Extra" builders,
 * and writes a one-line text file for the first scene and for Second. Boot loads the first scene
 * and runs 1.5 s, long enough for the first test to see the opening fade finish. Tests then drive
 * loads through SceneController, FSM actions, a reaction and menu actions, checking the active
 * scene, m_activeScenes, fader values and loaded text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Frankenstein.PlayMaker.Actions;
using Helper.UI;
using Helper.Utilities;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J1: boot through PersistentSceneLoading, then scene changes through SceneController and its callers.
public class SceneChangeTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "scene-tests-" + Guid.NewGuid());

    public SceneChangeTests()
    {
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
        Scenes.Register();
        Host.RegisterScene("Second", () => new GameObject("Second Object"));
        Host.RegisterScene("Extra", () => new GameObject("Extra Object"));
        foreach (string scene in new[] { Scenes.First, "Second" })
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "Text", scene));
            // Each file holds a single line with hash 7 and text "<scene> line", so
            // TextManager.GetLine(7) shows which scene's text is loaded.
            File.WriteAllText(Path.Combine(m_folder, "Text", scene, scene + "_0.json"), "{ \"lines\": [ { \"m_hash\": 7, \"m_text\": \"" + scene + " line\" } ] }");
        }
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    static SceneController Boot()
    {
        Host.LoadScene(Scenes.First);
        Host.Run(1.5f);
        return SceneController.instance;
    }

    [Fact]
    public void BootBringsUpPersistentAndFadeAndLoadSceneSwitchesTheScene()
    {
        Host.LoadScene(Scenes.First);
        SceneController controller = SceneController.instance;
        // Loading the first scene also loads Persistent, and the fader starts almost opaque before
        // clearing within 1.5 s.
        Assert.True(SceneManager.GetSceneByName(Scenes.Persistent).isLoaded);
        Assert.True(controller.faderCanvasGroup.alpha > 0.9f);
        Assert.Equal("Start line", TextManager.GetLine(7));
        Host.Run(1.5f);
        Assert.Equal(0f, controller.faderCanvasGroup.alpha);

        var events = new List<string>();
        float maxAlpha = 0f;
        controller.BeforeSceneFadeOut += (scene, time) => events.Add("before " + scene + " " + time);
        // The alpha is captured when AfterSceneLoad fires. It is asserted to be 1, meaning the
        // screen was fully covered while the scene changed.
        controller.AfterSceneLoad += scene => { events.Add("after " + scene); maxAlpha = controller.faderCanvasGroup.alpha; };
        controller.FadeAndLoadScene("Second", 0.5f, Color.white, true, false);
        Host.Run(1.5f);

        // BeforeSceneFadeOut reports the 0.5 passed to FadeAndLoadScene as its time.
        Assert.Equal(new[] { "before Second 0.5", "after Second" }, events);
        Assert.Equal(1f, maxAlpha);
        Assert.Equal(0f, controller.faderCanvasGroup.alpha);
        Assert.False(SceneManager.GetSceneByName(Scenes.First).isLoaded);
        Assert.Equal("Second", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Second" }, controller.m_activeScenes);
        Assert.Equal("Second line", TextManager.GetLine(7));
        Assert.Null(TextManager.GetLines(Scenes.First));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ActionsAndReactionsLoadAndUnloadScenes()
    {
        SceneController controller = Boot();
        var fsm = new GameObject("FSM").AddComponent<PlayMakerFSM>();
        fsm.AddState("Idle");
        fsm.AddState("Additive", new LoadSceneAdditive { sceneName = "Extra", unload = false });
        fsm.AddState("Unload", new LoadSceneAdditive { sceneName = "Extra", unload = true });
        fsm.AddState("Load", new LoadScene { sceneName = "Second", fadeDuration = 0.2f });
        fsm.AddGlobalTransition("ADD", "Additive");
        fsm.AddGlobalTransition("REMOVE", "Unload");
        fsm.AddGlobalTransition("LOAD", "Load");
        Host.Step();

        fsm.SendEvent("ADD");
        // Three frames are enough for the additive load, which also makes Extra the active scene.
        Host.Frames(3);
        Assert.True(SceneManager.GetSceneByName("Extra").isLoaded);
        Assert.Equal("Extra", SceneManager.GetActiveScene().name);
        fsm.SendEvent("REMOVE");
        Host.Frames(3);
        Assert.False(SceneManager.GetSceneByName("Extra").isLoaded);

        var reactions = new GameObject("Reactions").AddComponent<ReactionCollection>();
        var reaction = reactions.gameObject.AddComponent<LoadSceneAdditiveReaction>();
        reaction.scene = "Extra";
        reactions.items = new Reaction[] { reaction };
        // The reaction also loads Extra additively, so the controller then lists the first scene
        // followed by Extra.
        reactions.React(null);
        Host.Frames(3);
        Assert.Equal(new[] { Scenes.First, "Extra" }, controller.m_activeScenes);

        fsm.SendEvent("LOAD");
        Host.Run(1f);
        // A LoadScene with a 0.2 s fade replaces both scenes with Second alone.
        Assert.Equal(new[] { "Second" }, controller.m_activeScenes);

        var menu = new GameObject("Menu").AddComponent<CustomLoadSceneAction>();
        menu.sceneName = Scenes.First;
        menu.Execute();
        Host.Run(3f);
        Assert.Equal(new[] { Scenes.First }, controller.m_activeScenes);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LoadSceneActionLoadsThroughTheApplicationManagerAndPlaneFader()
    {
        Boot();
        var action = new GameObject("Load Second").AddComponent<LoadSceneAction>();
        // m_name is written through Inspector.Set, as the inspector would.
        Inspector.Set(action, "m_name", "Second");
        action.Execute();
        Host.Run(0.25f);
        // Midway through the load PlaneFader's progress is above zero; it returns to 0 once Second
        // is active.
        Assert.True(PlaneFader.instance.progress > 0f);
        Host.Run(1f);
        Assert.Equal("Second", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, PlaneFader.instance.progress);

        GameObject before = GameObject.Find("Second Object");
        new GameObject("Reload").AddComponent<ReloadCurrentSceneAction>().Execute();
        Host.Run(1.25f);
        Assert.Equal("Second", SceneManager.GetActiveScene().name);
        // The object found before the reload compares false once destroyed, and a fresh object of
        // the same name exists afterwards.
        Assert.False(before);
        Assert.True(GameObject.Find("Second Object"));
        Assert.Empty(Host.Errors);
    }
}
