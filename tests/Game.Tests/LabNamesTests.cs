/*
 * Tests a name-finding puzzle in which names hidden in clickable page texts are found by clicking
 * on them, and a door with two scrolling name lists accepts the correct pair. The constructor
 * builds one shared scene and steps a frame. It adds language entries, a sparkle prefab, a
 * door-name prefab, and a canvas holding a page of two ClickableText objects and a
 * LaboNamesManager. Manager and text events are wired to record labels in m_events, so each test
 * can assert the order in which success, fail, found and missed fired.
 */
using System.Collections.Generic;
using System.Linq;
using Helper.UI;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class LabNamesTests
{
    /// <summary>
    /// Event labels in firing order, shared by every callback the constructor wires.
    /// </summary>
    readonly List<string> m_events = new List<string>();
    LaboNamesManager m_manager;
    LinkLaboText_Manager m_page;
    ClickableText[] m_texts;

    public LabNamesTests()
    {
        Host.Reset();
        // Entry 42 holds the list of names and mixes \n and \r\n line endings; the test expects
        // both to split, giving three names.
        Language.textNodes[42] = "Alice\nBob\r\nCarol";
        // Entries 101 and 102 are the names hidden in the two page texts.
        Language.textNodes[101] = "Alice";
        Language.textNodes[102] = "Bob";
        GameObject particle = Host.Prefab("Sparkles", g =>
        {
            new GameObject("Loop").AddComponent<ParticleSystem>().transform.SetParent(g.transform);
            // The sparkle prefab holds a second, non-looping particle system beside the looping
            // one.
            var end = new GameObject("End").AddComponent<ParticleSystem>();
            var main = end.main;
            main.loop = false;
            end.transform.SetParent(g.transform);
        });
        GameObject door = Host.Prefab("DoorName", g =>
        {
            g.AddComponent<RectTransform>();
            var name = new GameObject("Name").AddComponent<RectTransform>();
            name.SetParent(g.transform);
            name.gameObject.AddComponent<Text>();
        });
        Host.Build(() =>
        {
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            canvas.gameObject.AddComponent<CanvasScaler>();
            var sparkles = canvas.gameObject.AddComponent<UIParticlesManager>();
            sparkles.particlePrefab = particle;
            sparkles.particles = new List<UIParticlesManager.UIParticles>();

            var page = new GameObject("Page").AddComponent<RectTransform>();
            page.SetParent(canvas);
            m_page = page.gameObject.AddComponent<LinkLaboText_Manager>();
            // Each tuple gives the text, its name entry and its vertical position; the texts sit
            // at x 300 with a 200 by 20 box, which ClickAt's coordinates aim at.
            m_texts = new[] { ("Ask Alice today", 101, 300f), ("Bob was here", 102, 200f) }.Select(t =>
            {
                Text text = new GameObject("Text").AddComponent<Text>();
                text.rectTransform.SetParent(page);
                text.rectTransform.sizeDelta = new Vector2(200, 20);
                text.transform.position = new Vector3(300, t.Item3, 0);
                text.text = t.Item1;
                ClickableText clickable = text.gameObject.AddComponent<ClickableText>();
                clickable.targetUIText = text;
                clickable.targetTextIndex = t.Item2;
                clickable.UIManager = sparkles;
                clickable.OnSuccess = new UnityEvent();
                // Only a missed click on a text is logged; OnSuccess is left without a log.
                clickable.OnFail = m_events.Logging("missed");
                return clickable;
            }).ToArray();

            var manager = new GameObject("Door").AddComponent<LaboNamesManager>();
            manager.namesIndex = 42;
            // CorrectName1 and CorrectName2 index the sorted names, here Alice and Bob.
            manager.CorrectName1 = 0;
            manager.CorrectName2 = 1;
            manager.doorPrefab = door;
            manager.doorLists = new[] { "Left", "Right" }.Select(n => new GameObject(n).transform).ToArray();
            manager.leftScrolls = manager.doorLists[0].gameObject.AddComponent<UI_InfiniteScroll>();
            manager.rightScrolls = manager.doorLists[1].gameObject.AddComponent<UI_InfiniteScroll>();
            manager.OnSucess = m_events.Logging("success");
            manager.OnFail = m_events.Logging("fail");
            manager.OnNameFound = m_events.Logging("found");
            m_manager = manager;
            m_page.manager = manager;
        });
        // After this frame the door lists are already filled, as the first test checks straight
        // away.
        Host.Step();
    }

    static void ClickAt(Component target, float x, float y)
    {
        // Sets where the pointer is, clicks there, then steps a frame so the result shows.
        Host.SetMousePosition(new Vector3(x, y, 0));
        Host.Click(target);
        Host.Step();
    }

    [Fact]
    public void ClickedNamesAreDiscoveredAndTheDoorAcceptsTheRightPair()
    {
        Assert.Equal(new[] { "Alice", "Bob", "Carol" }, m_manager.sortedNames);
        // There is one door-name object per name, and calling OnLanguagueChange with the current
        // language must not add more.
        Assert.Equal(3, m_manager.doorLists[1].childCount);
        m_manager.OnLanguagueChange(Language.index);
        Assert.Equal(3, m_manager.doorLists[1].childCount);

        // x 245 on the first text lands on "Alice"; on the second text, x 350 misses and x 210
        // hits "Bob", giving found, missed, found.
        ClickAt(m_texts[0], 245, 303);
        ClickAt(m_texts[1], 350, 203);
        ClickAt(m_texts[1], 210, 203);
        Assert.Equal(new[] { "found", "missed", "found" }, m_events);
        Assert.True(m_manager.namesObjects[0].discovered && m_manager.namesObjects[1].discovered);
        Assert.False(m_manager.namesObjects[2].discovered);
        Assert.True(m_manager.namesObjects[1].doorNames[0].nameText.enabled);
        // A text whose name was found stops being clickable.
        Assert.False(m_texts[0].enabled);
        // After 11 seconds the text's sparkle particle is free again, and the name in the text has
        // been marked with extra markup.
        Host.Run(11f);
        Assert.False(m_texts[0].particles.Single().used);
        Assert.Contains("Alice", m_texts[0].targetUIText.text);
        Assert.NotEqual("Ask Alice today", m_texts[0].targetUIText.text);

        m_events.Clear();
        m_manager.OnlookDoor();
        // The first validation succeeds with the starting scroll positions. Crossing name 1 then
        // makes validation fail, and the test expects that name's door text to be hidden.
        m_manager.Tryvalidate();
        m_manager.ToggleCrossName(1);
        m_manager.Tryvalidate();
        Assert.Equal(new[] { "success", "fail" }, m_events);
        Assert.False(m_manager.namesObjects[1].doorNames[1].nameText.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheDoorWantsBothNamesDiscoveredUncrossedAndInOrderWhenOrderMatters()
    {
        // An empty entry marks nothing; a name wrapped onto a second line is hit on that line.
        Language.textNodes[102] = "";
        // Stepping with an empty entry must not mark anything or log an event.
        Host.Step();
        Language.textNodes[102] = "Bob Wood";
        m_texts[1].targetUIText.text = "Down the long hallway Bob Wood";
        ClickAt(m_texts[1], 210, 189);
        Assert.Empty(m_events);
        Language.textNodes[102] = "Bob";
        // Bob is not yet discovered, so this validation fails and is the first logged event.
        m_manager.Tryvalidate();
        m_texts[1].targetUIText.text = "<color=#111111>Bob <color=#222222>was</color> here</color>";
        // The test expects the name to get its own closing tag while the surrounding markup keeps
        // its text.
        m_manager.DiscoverNameXML(102);
        Assert.EndsWith(">Bob</color> <color=#222222>was</color> here", m_texts[1].targetUIText.text);
        // The event list expects one found for each of the four discovery calls from here to
        // Carol; discovery is called by name or by index.
        m_manager.DiscoverName("ALICE");
        m_manager.DiscoverName(0);
        Assert.False(m_manager.AreAllNamesDiscovered());
        m_manager.DiscoverName("Carol");
        Assert.True(m_manager.AreAllNamesDiscovered());
        Assert.False(m_texts[1].enabled);

        // Left on entry 1 and right on entry 0 is the reverse of CorrectName1 and CorrectName2:
        // accepted while order doesn't matter, refused once it does.
        m_manager.leftScrolls.MoveTo(1);
        m_manager.rightScrolls.MoveTo(0);
        m_manager.Tryvalidate();
        m_manager.orderMatter = true;
        m_manager.Tryvalidate();
        // Entry 2 is not one of the correct names, so validation fails even with order not
        // mattering.
        m_manager.rightScrolls.MoveTo(2);
        m_manager.orderMatter = false;
        m_manager.Tryvalidate();
        Assert.Equal(new[] { "fail", "found", "found", "found", "found", "success", "fail", "fail" }, m_events);
    }

    [Fact]
    public void ThePageShowsAndHidesItsNamesAndWakesTheDocumentOnceAllAreFound()
    {
        Interactable document = Host.Build(() =>
        {
            // A tagged player with a collider is built alongside the document interactable.
            new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>();
            var interactable = new GameObject("Document").AddComponent<Interactable>();
            interactable.DisableInteractionParticle();
            return interactable;
        });
        // The page wakes this interactable once every name is found.
        m_page.nearestInteractable = document;
        m_page.OnClose();
        Assert.All(m_texts, t => Assert.False(t.gameObject.activeSelf));
        m_page.OnOpen();
        Assert.All(m_texts, t => Assert.True(t.gameObject.activeSelf));

        m_manager.DiscoverName("Carol");
        ClickAt(m_texts[0], 245, 303);
        Host.Step();
        // Carol and Alice alone are not enough; the click on Bob completes the set and shows the
        // document's particle.
        Assert.False(document.ParticleShow);
        ClickAt(m_texts[1], 210, 203);
        Host.Step();
        Assert.True(document.ParticleShow);

        m_page.OnClose();
        m_page.OnOpen();
        // Once all names are found, reopening the page keeps its texts hidden.
        Assert.All(m_texts, t => Assert.False(t.gameObject.activeSelf));
    }
}
