/*
 * Checks MenuDebug, UIDebug and the debug FSM actions against a Persistent scene built by
 * BuildPersistent. Each test gets its own temporary folder for Host.Reset, with Intro and Forest
 * registered as level scenes. Dispose clears the static sceneDebuging flag and deletes the folder.
 * Helpers turn screen fractions into mouse clicks, open the menu with its two-click sequence and
 * press page buttons on the debug canvas. The tests then read GUI texts, the save, PlayerPrefs and
 * FSM states to see what each tool did.
 */
using System;
using System.IO;
using System.Linq;
using FictionEngine.Engine;
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Inspector;

// J35: the debug menu opened by its secret click sequence, its pages, and the other debug tools.
public class DebugToolTests : IDisposable
{
    /// <summary>
    /// A new Guid per instance gives each test a save folder of its own.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "debug-tests-" + Guid.NewGuid());
    MenuDebug m_menu;
    UIDebug m_lines;

    public DebugToolTests()
    {
        Directory.CreateDirectory(m_folder);
        Host.Reset(m_folder);
        Scenes.Register();
        Host.RegisterScene("Intro", () => { });
        Host.RegisterScene("Forest", () => new GameObject("Forest ground"));
    }

    /// <summary>
    /// sceneDebuging is static and the last test sets it to true, so it is put back here or it
    /// would leak into later tests.
    /// </summary>
    public void Dispose() { MenuDebug.sceneDebuging = false; Directory.Delete(m_folder, true); }

    // Boots the game with the debug menu, its canvas of page buttons and the debug lines in the Persistent scene.
    void BuildPersistent()
    {
        Host.RegisterScene(Scenes.Persistent, () =>
        {
            Scenes.BuildPersistent();
            var emotions = new GameObject("Emotions").AddComponent<EmotionCollection>();
            emotions.states = new[] { new ProgressiveState("joy") { value = 50f } };
            // The lines component is kept in a field so the tests can read its Text directly.
            m_lines = UI("Lines", null, typeof(Text), typeof(UIDebug)).GetComponent<UIDebug>();
            m_lines.text = m_lines.GetComponent<Text>();

            var canvas = UI("Debug canvas", null, typeof(Canvas)).GetComponent<Canvas>();
            m_menu = new GameObject("Debug").AddComponent<MenuDebug>();
            m_menu.debugCanvas = canvas;
            m_menu.emotionCollection = emotions;
            m_menu.uiDebug = m_lines;
            // Persistent, First and Intro are ignored, so the first test expects the level list to
            // hold "Forest" alone.
            m_menu.ScenesToIgnore.AddRange(new[] { Scenes.Persistent, Scenes.First, "Intro" });
            // The two areas are given in screen fractions, and the tests open the menu by clicking
            // the first area and then the second.
            m_menu.combinaison = new[] { new MenuDebug.Area(0.1f, 0.9f), new MenuDebug.Area(0.9f, 0.9f) };
            // Each page button's onClick calls "Toggle" plus its name on the menu, for example
            // ToggleScreenFunctions.
            foreach (string page in new[] { "ScreenFunctions", "AchievementMenu" })
                UI(page, canvas, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(m_menu, "Toggle" + page);
        });
        // Loads the first scene and runs 1.5 s so the game has booted before any click.
        Host.LoadScene(Scenes.First);
        Host.Run(1.5f);
    }

    static void ClickAt(float x, float y)
    {
        // x and y are fractions of the screen, so (0.1, 0.9) becomes 10% of the width and 90% of
        // the height.
        Host.SetMousePosition(new Vector3(x * Screen.width, y * Screen.height));
        Host.TapKey(KeyCode.Mouse0);
    }

    void OpenMenu()
    {
        // This click lands 0.02 off the first area on each axis and the menu still opens, so a
        // click does not need to hit the exact point.
        ClickAt(0.12f, 0.88f);
        ClickAt(0.9f, 0.9f);
        Assert.True(m_menu.debugCanvas.enabled);
    }

    /// <summary>
    /// Clicks the named child of the canvas and steps one frame so its toggle takes effect.
    /// </summary>
    void Page(string name) { Host.Click(m_menu.debugCanvas.transform.Find(name).gameObject); Host.Step(); }

    [Fact]
    public void TheClickSequenceOpensTheMenuWhosePagesLoadALevelClearTheSaveAndListAchievements()
    {
        BuildPersistent();
        // Adds a tag so the test can see that picking a level clears the tags.
        FictionGlobalObjects.instance.AddTags(new[] { Animator.StringToHash("met") });
        OpenMenu();
        Assert.Equal(new[] { "Forest" }, Host.GUITexts);

        // Picking Forest closes the canvas, drops joy from 50 to 0 and empties the tags within one
        // frame.
        Host.ClickGUI("Forest");
        Host.Step();
        Assert.False(m_menu.debugCanvas.enabled);
        Assert.Equal(0f, m_menu.emotionCollection.states[0].value);
        Assert.Empty(FictionGlobalObjects.instance.GetTags());
        // After 2.5 s Forest has replaced the first scene and a save of it exists.
        Host.Run(2.5f);
        Assert.True(SceneManager.GetSceneByName("Forest").isLoaded);
        Assert.False(SceneManager.GetSceneByName(Scenes.First).isLoaded);
        Assert.Contains("Save scene 'Forest'", Host.ScreenText());
        Assert.True(GameDataManager.instance.HasSave());

        OpenMenu();
        Page("ScreenFunctions");
        // Volume is set beforehand so the test shows that Clear Save wipes PlayerPrefs as well as
        // the save.
        PlayerPrefs.SetInt("Volume", 3);
        Host.ClickGUI("Clear Save");
        Host.Step();
        Assert.False(PlayerPrefs.HasKey("Volume"));
        Assert.False(GameDataManager.instance.HasSave());

        Page("AchievementMenu");
        // The achievement page lists each entry as "Name : " followed by its name, checked here
        // for the first achievement.
        Assert.Contains(Host.GUITexts, t => t.Contains("Name : " + AchievementsDatabase.achievementsDatabase.allAchievements[0].name));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheMenuStaysShutOnAWrongSpotASlowClickOrWithoutItsKey()
    {
        BuildPersistent();
        // Clicking the areas in reverse order does not open the menu.
        ClickAt(0.9f, 0.9f);
        ClickAt(0.1f, 0.9f);
        Assert.False(m_menu.debugCanvas.enabled);

        ClickAt(0.1f, 0.9f);
        // A 0.4 s gap between the two clicks is too slow, so the sequence fails.
        Host.Run(0.4f);
        ClickAt(0.9f, 0.9f);
        Assert.False(m_menu.debugCanvas.enabled);

        // With keyNeeded set, the clicks open the menu only while that key is held; PressKey holds
        // it, unlike TapKey.
        m_menu.keyNeeded = KeyCode.LeftShift;
        ClickAt(0.1f, 0.9f);
        ClickAt(0.9f, 0.9f);
        Assert.False(m_menu.debugCanvas.enabled);
        Host.PressKey(KeyCode.LeftShift);
        ClickAt(0.1f, 0.9f);
        ClickAt(0.9f, 0.9f);
        Assert.True(m_menu.debugCanvas.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DebugLinesShowTheLastTenForFiveSecondsAndOnlyWhileShown()
    {
        BuildPersistent();
        for (int i = 1; i <= 12; i++) UIDebug.WriteLine("line " + i);
        Host.Step();
        Assert.Equal(Enumerable.Range(3, 10).Select(i => "line " + i), m_lines.text.text.Split('\n'));
        // Five seconds later the text is empty.
        Host.Run(5f);
        Assert.Equal("", m_lines.text.text);

        // A line written while the object is inactive never shows once it is active again.
        m_lines.gameObject.SetActive(false);
        UIDebug.WriteLine("hidden");
        m_lines.gameObject.SetActive(true);
        Host.Step();
        Assert.Equal("", m_lines.text.text);
    }

    [Fact]
    public void DebugFsmSwitchesFollowTheSceneDebugFlagAndTheCarnivalKey()
    {
        PlayMakerFSM check = null, carnival = null;
        Host.Build(() =>
        {
            check = new GameObject("Check").AddComponent<PlayMakerFSM>();
            // SceneDebugingActive sends DEBUG when the flag is set and PLAY when it is not.
            check.AddState("Check", new SceneDebugingActive { eventTrue = FsmEvent.GetFsmEvent("DEBUG"), eventFalse = FsmEvent.GetFsmEvent("PLAY") });
            check.AddState("Debug");
            check.AddState("Play");
            check.AddTransition("Check", "DEBUG", "Debug");
            check.AddTransition("Check", "PLAY", "Play");
            carnival = new GameObject("Carnival").AddComponent<PlayMakerFSM>();
            carnival.AddState("Idle");
            carnival.AddState("Active");
            carnival.AddTransition("Idle", "Activate", "Active");
            carnival.gameObject.AddComponent<carnavalDebug>().fSM = carnival;
        });
        // The flag is still false on the first frame, so the FSM goes to Play.
        Host.Step();
        Assert.Equal("Play", check.ActiveStateName);
        MenuDebug.sceneDebuging = true;
        // A way back into Check lets the action run again once the flag is true.
        check.AddTransition("Play", "AGAIN", "Check");
        check.SendEvent("AGAIN");
        Assert.Equal("Debug", check.ActiveStateName);

        Assert.Equal("Idle", carnival.ActiveStateName);
        // carnavalDebug sends Activate to its FSM when RightArrow is tapped.
        Host.TapKey(KeyCode.RightArrow);
        Assert.Equal("Active", carnival.ActiveStateName);

        // The same story added twice is kept only once, as Single shows.
        Host.AddResourcesFolder(m_folder);
        StoryFiles.Write(m_folder, "Debug/File", 1, StoryFiles.Line("Hello"));
        var story = new Story("Debug/File", 0, 1, false);
        FictionEngineDebug.instance.AddStory(story);
        FictionEngineDebug.instance.AddStory(story);
        Assert.Same(story, FictionEngineDebug.instance.stories.Single());
    }
}
