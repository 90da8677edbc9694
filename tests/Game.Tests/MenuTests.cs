/*
 * Builds small menu scenes in code with the Inspector UI helper, drives them with Host clicks,
 * keys, axes and timed runs, and asserts the resulting activity, positions, alpha values and event
 * calls. ActionButton wires a Button's click to a MenuAction's Execute through a persistent
 * listener, and several tests reuse it. xUnit constructs the class for every test, so Host.Reset
 * runs before each one. Most tests end by asserting that Host.Errors stayed empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Helper.UI;
using Helper.Utilities;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Inspector;

// J29: menus and panels, driven by clicks and keys as a player would.
public class MenuTests
{
    public MenuTests() { Host.Reset(); }

    // A button whose click runs the menu action on it, as the inspector wires it.
    static T ActionButton<T>(string name, GameObject parent) where T : MenuAction
    {
        // The persistent listener by method name mirrors an inspector binding, so the click
        // reaches Execute through the Button's own onClick rather than through a test lambda.
        var action = UI(name, parent, typeof(Image), typeof(Button), typeof(T)).GetComponent<T>();
        action.GetComponent<Button>().onClick.AddPersistentListener(action, "Execute");
        return action;
    }

    [Fact]
    public void PanelButtonsSlideTheNextPanelInAndTheLastOneOut()
    {
        GameObject main = null, options = null;
        ActivatePanelAction open = null, back = null;
        int shown = 0;
        Host.Build(() =>
        {
            var menu = UI("Menu", null, typeof(Canvas), typeof(PanelsManager));
            main = UI("Main", menu, typeof(PanelItem));
            options = UI("Options", menu, typeof(PanelItem));
            // Counts the Options panel's OnEnable calls; the later assertion of 1 shows that
            // opening it fires the event once, not once per slide frame.
            options.GetComponent<PanelItem>().onEnable.AddListener(() => shown++);
            open = ActionButton<ActivatePanelAction>("Open", main);
            open.panelName = "Options";
            back = ActionButton<ActivatePanelAction>("Back", options);
            back.panelName = "Main";
        });
        Host.Step();
        Assert.True(main.activeSelf);
        Assert.False(options.activeSelf);

        Host.Click(open.gameObject);
        Host.Step();
        // Just after the click the new panel still sits off to the right (x above zero). Half a
        // second later it has slid to zero and the old panel has been deactivated.
        Assert.True(options.GetComponent<RectTransform>().anchoredPosition.x > 0f);
        Host.Run(0.5f);
        Assert.Equal(Vector2.zero, options.GetComponent<RectTransform>().anchoredPosition);
        Assert.False(main.activeSelf);
        Assert.Equal(1, shown);

        Host.Click(back.gameObject);
        Host.Run(0.5f);
        Assert.True(main.activeSelf);
        Assert.False(options.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APanelAskedForWhilePanelsSlideOrUnknownIsIgnored()
    {
        PanelsManager manager = null;
        GameObject[] panels = null;
        Host.Build(() =>
        {
            var menu = UI("Menu", null, typeof(Canvas), typeof(PanelsManager));
            manager = menu.GetComponent<PanelsManager>();
            panels = new[] { "Main", "Options", "Credits" }.Select(n => UI(n, menu, typeof(PanelItem))).ToArray();
        });
        Host.Step();
        // The second request arrives while Options is still sliding in. The result [false, true,
        // false] shows it is dropped rather than queued.
        manager.ActivatePanel("Options");
        manager.ActivatePanel("Credits");
        Host.Run(0.5f);
        Assert.Equal(new[] { false, true, false }, panels.Select(p => p.activeSelf));

        // With three panels, index 3 is out of range and "Nowhere" matches no name. Both are
        // ignored and only index 0 takes effect, leaving Main as the only active panel.
        manager.ActivatePanel(3);
        manager.ActivatePanel("Nowhere");
        manager.ActivatePanel(0);
        Host.Run(0.5f);
        Assert.Equal(new[] { true, false, false }, panels.Select(p => p.activeSelf));
    }

    /// <summary>
    /// With start 0 the manager selects the first tab by itself. With start -1 no tab is selected,
    /// so the test clicks tab 0 before checking the same state.
    /// </summary>
    [Theory, InlineData(0), InlineData(-1)]
    public void ATabButtonFadesTheCurrentTabOutAndTheChosenOneIn(int start)
    {
        Tab[] tabs = new Tab[2];
        TabsManager manager = null;
        Host.Build(() =>
        {
            var root = UI("Tabs");
            for (int i = 0; i < 2; i++)
            {
                var tab = UI("Tab" + i, root, typeof(CanvasGroup));
                tab.GetComponent<CanvasGroup>().alpha = 0f;
                // Each tab fades to alpha 1 over 0.2 s, which leaves the 0.3 s and 0.6 s runs
                // below enough time for the fades to finish.
                tab.AddComponent<Helper.Animation.CanvasFade>().Set("m_target", 1f).Set("m_duration", 0.2f);
                UI("Content", tab);
                UI("Button", tab, typeof(Image), typeof(Button));
                tabs[i] = tab.AddComponent<Tab>();
            }
            manager = root.AddComponent<TabsManager>();
            manager.start = start;
            manager.tabs = tabs;
            // Each button passes its tab index to Select as a persistent argument, the same shape
            // as an inspector binding.
            for (int i = 0; i < 2; i++) tabs[i].transform.Find("Button").GetComponent<Button>().onClick.AddPersistentListener(manager, "Select", i);
        });
        if (start == -1) Host.Click(tabs[0].button);
        Host.Run(0.3f);
        Assert.Equal(1f, tabs[0].GetComponent<CanvasGroup>().alpha);
        Assert.False(tabs[0].button.interactable);
        Assert.False(tabs[1].content.activeSelf);

        Host.Click(tabs[1].button);
        Host.Run(0.6f);
        // After the switch, the chosen tab is faded in with its content shown and its button
        // disabled, while the old tab gets the opposite of each.
        Assert.Equal(1, manager.current);
        Assert.Equal(0f, tabs[0].GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, tabs[1].GetComponent<CanvasGroup>().alpha);
        Assert.False(tabs[0].content.activeSelf);
        Assert.True(tabs[1].content.activeSelf);
        Assert.True(tabs[0].button.interactable);
        Assert.False(tabs[1].button.interactable);
        Assert.Empty(Host.Errors);
    }

    // A list entry as a game prefab would make one: its value is its name.
    class NamedItem : ListItem { public override object GetValue() { return name; } }

    [Fact]
    public void AListSelectsOneClickedItemAndClosesTheGapOfARemovedOne()
    {
        Helper.UI.List list = null;
        NamedItem[] items = new NamedItem[3];
        var selected = new List<IListItem>();
        Host.Build(() =>
        {
            list = UI("List", null, typeof(Helper.UI.List)).GetComponent<Helper.UI.List>();
            list.onSelection.AddListener(selected.Add);
            for (int i = 0; i < 3; i++)
            {
                // Only Item0 is created under the list. The other two start unparented and are
                // handed over with List.Add below, so both ways in are exercised.
                items[i] = UI("Item" + i, i == 0 ? list : null, typeof(Image), typeof(NamedItem)).GetComponent<NamedItem>();
                items[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 30f);
            }
        });
        foreach (NamedItem item in items.Skip(1)) list.Add(item);
        // Items are 30 tall and stack down from the top: 0, -30, -60.
        Assert.Equal(new[] { 0f, -30f, -60f }, items.Select(i => i.rectTransform.anchoredPosition.y));

        Host.Click(items[0]);
        Host.Click(items[1]);
        Host.Click(items[2]);
        // Clicking three items in turn leaves only the last one selected. Its button becomes
        // non-interactable and the previously selected one is enabled again.
        Assert.Same(items[2], list.value);
        Assert.True(items[1].GetComponent<Button>().interactable);
        Assert.False(items[2].GetComponent<Button>().interactable);

        list.Remove(items[0]);
        Host.Run(0.3f);
        Assert.False(items[0].gameObject.activeSelf);
        // Removing Item0 deactivates it, and over the 0.3 s run the two remaining items move up
        // one slot each, to 0 and -30.
        Assert.Equal(new[] { 0f, -30f }, items.Skip(1).Select(i => i.rectTransform.anchoredPosition.y));
        list.RemoveCurrent();
        Assert.Null(list.value);
        // onSelection fires once per click and once more with null when RemoveCurrent clears the
        // selection.
        Assert.Equal(new IListItem[] { items[0], items[1], items[2], null }, selected);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AChoiceShowsTheRowsItsConditionsAskForAndTheRowsCloseUp()
    {
        MultipleChoice quality = null;
        Reorderable[] rows = new Reorderable[3];
        Host.Build(() =>
        {
            quality = UI("Quality", null, typeof(MultipleChoice)).GetComponent<MultipleChoice>();
            UI("Low", quality, typeof(Image), typeof(Button));
            UI("High", quality, typeof(Image), typeof(Button));
            var panel = UI("Rows");
            string[] names = { "Resolution", "Detail", "Shadows" };
            for (int i = 0; i < 3; i++)
            {
                rows[i] = UI(names[i], panel, typeof(Reorderable)).GetComponent<Reorderable>();
                rows[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 40f);
            }
            rows[0].startActive = rows[2].startActive = true;
            // The Detail row's condition asks for the Quality choice to equal "1", so the row
            // starts hidden while the choice is at its default of 0.
            rows[1].gameObject.AddComponent<ConditionalItem>().Set("m_conditions", new[] { new ConditionalItem.Condition { item = quality, value = "1" } });
            panel.AddComponent<ReorderablesManager>();
        });
        Host.Run(0.5f);
        Assert.Equal(0, quality.value);
        Assert.False(rows[1].gameObject.activeSelf);
        // Rows are 40 tall. With Detail hidden, the two visible rows pack to 0 and -40; once it is
        // shown, all three sit at 0, -40 and -80.
        Assert.Equal(new[] { 0f, -40f }, new[] { rows[0], rows[2] }.Select(r => r.rectTransform.anchoredPosition.y));

        Host.Click(quality.transform.Find("High").gameObject);
        Host.Run(0.5f);
        Assert.Equal(1, quality.value);
        Assert.True(rows[1].active);
        Assert.Equal(new[] { 0f, -40f, -80f }, rows.Select(r => r.rectTransform.anchoredPosition.y));

        Host.Click(quality.transform.Find("Low").gameObject);
        Host.Run(0.5f);
        Assert.False(rows[1].gameObject.activeSelf);
        // Hiding Detail again closes the gap, and Shadows moves back up to -40.
        Assert.Equal(-40f, rows[2].rectTransform.anchoredPosition.y);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AConfirmationPopupCancelsByButtonOrEscapeAndQuitsOnValidation()
    {
        Popup popup = null;
        ConfirmationPopupAction quit = null;
        Button[] buttons = null;
        int cancelled = 0;
        // makePopup is a delegate because it is called twice: once for the scene and once inside a
        // prefab builder for the resources fallback. Each call points popup and buttons at the
        // newest copy.
        Func<Popup> makePopup = () =>
        {
            var root = UI("Popup", null, typeof(Canvas), typeof(CanvasGroup));
            root.GetComponent<CanvasGroup>().alpha = 0f;
            var fade = root.AddComponent<Helper.Animation.CanvasFade>().Set("m_target", 1f).Set("m_duration", 0.2f);
            buttons = new[] { "Ok", "Confirm", "Cancel", "Background" }.Select(n => UI(n, root, typeof(Image), typeof(Button)).GetComponent<Button>()).ToArray();
            // Set fills the Popup fields named by each string, wiring the four buttons, the text,
            // the rect and the fade animation.
            popup = root.AddComponent<Popup>().Set("m_ok", buttons[0]).Set("m_confirm", buttons[1]).Set("m_cancel", buttons[2]).Set("m_background", buttons[3])
                        .Set("m_text", UI("Text", root, typeof(Text)).GetComponent<Text>()).Set("m_popupRectTransform", root.GetComponent<RectTransform>())
                        .Set("m_animations", new Helper.Animation.AnimationBase[] { fade });
            return popup;
        };
        Host.Build(() =>
        {
            makePopup();
            var menu = UI("Menu", null, typeof(Canvas));
            quit = ActionButton<ConfirmationPopupAction>("Quit", menu);
            quit.hardCodedMessageType = "Quit";
            quit.onCancel.AddListener(() => cancelled++);
            quit.onValidation.AddPersistentListener(quit.gameObject.AddComponent<QuitApplicationAction>(), "Execute");
        });
        Host.Step();
        Assert.False(popup.gameObject.activeSelf);

        Host.Click(quit.gameObject);
        Host.Run(0.3f);
        Assert.Equal(1f, popup.GetComponent<CanvasGroup>().alpha);
        // The expected list shows that a confirmation hides the Ok button, while the Quit menu
        // button underneath still counts as visible.
        Assert.Equal(new[] { "Confirm", "Cancel", "Background", "Quit" }, Host.VisibleButtons().Select(b => b.name));
        Assert.Contains("Quit the game?", Host.ScreenText());
        Host.Click(buttons[2]);
        // Escape tapped right after Cancel adds no second cancel. The counter ends at 2: one from
        // this button and one from the Escape-only round below.
        Host.TapKey(KeyCode.Escape);
        Host.Run(0.3f);
        Assert.False(popup.gameObject.activeSelf);

        Host.Click(quit.gameObject);
        Host.Run(0.3f);
        Host.TapKey(KeyCode.Escape);
        Host.Run(0.3f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(2, cancelled);
        Assert.False(Application.quitRequested);

        Host.Click(quit.gameObject);
        Host.Run(0.3f);
        Host.Click(buttons[1]);
        // Confirm fires onValidation, whose persistent listener runs QuitApplicationAction, and
        // onCancel is not called again.
        Assert.True(Application.quitRequested);
        Assert.Equal(2, cancelled);

        // With no popup in the scenes, the first one asked for comes from the resources.
        UnityEngine.Object.Destroy(popup.gameObject);
        Host.Step();
        // The prefab builder calls makePopup, so popup now refers to the prefab copy. That copy is
        // registered under Prefabs/Popup for the action to load when no popup exists in the
        // scenes.
        Host.Prefab("Holder", g => makePopup());
        Host.RegisterResource("Prefabs/Popup", popup.gameObject);
        Host.Click(quit.gameObject);
        Host.Run(0.3f);
        Assert.Contains("Quit the game?", Host.ScreenText());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KeysEscapeAndInputWaitersCallTheirEventsOnTheirOwnState()
    {
        var calls = new List<string>();
        OnOffEvent sound = null;
        Host.Build(() =>
        {
            var go = new GameObject("Keys");
            var escape = go.AddComponent<EscapeButton>();
            sound = go.AddComponent<OnOffEvent>();
            escape.onClick.AddPersistentListener(sound, "Execute");
            sound.onExecute.AddListener(on => calls.Add("sound " + on));
            sound.onOff.AddListener(() => calls.Add("off"));
            // One KeyCallMethod is added per KeyState value, all on Space, so a single press logs
            // each state's name in the order the states fire.
            foreach (KeyCallMethod.KeyState state in Enum.GetValues(typeof(KeyCallMethod.KeyState)))
            {
                var key = go.AddComponent<KeyCallMethod>();
                key.key = KeyCode.Space;
                key.keyState = state;
                key.method.AddListener(() => calls.Add(state.ToString()));
            }
            var input = new UnityEngine.Events.UnityEvent();
            input.AddListener(() => calls.Add("input"));
            go.AddComponent<WaitForInput>().Set("m_onInput", input);
        });
        Host.Step();

        Host.TapKey(KeyCode.Escape);
        Assert.False(sound.on);
        Host.PressKey(KeyCode.Space);
        Host.Frames(2);
        Host.ReleaseKey(KeyCode.Space);
        Host.Step();
        // Escape turns the OnOffEvent off, which logs onExecute with False and then onOff.
        // Pressing Space, holding it for two frames and releasing it logs Pressed once, Hold twice
        // and Released once.
        Assert.Equal(new[] { "sound False", "off", "Pressed", "Hold", "Hold", "Released" }, calls);

        calls.Clear();
        Host.SetAxis("Horizontal", 1f);
        Host.Frames(2);
        Host.SetAxis("Horizontal", 0f);
        Host.Step();
        Host.TapKey(KeyCode.Mouse0);
        // The horizontal axis held at 1 for two frames counts as one input, and the mouse tap
        // counts as a second.
        Assert.Equal(new[] { "input", "input" }, calls);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ClickTellsASingleClickFromADoubleOne()
    {
        var calls = new List<string>();
        GameObject target = null;
        Host.Build(() =>
        {
            target = UI("Target", null, typeof(Image));
            var click = target.AddComponent<Click>();
            click.onClick.AddListener(e => calls.Add("single"));
            click.onDoubleClick.AddListener(e => calls.Add("double"));
            var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.callback.AddPersistentListener(click, "OnClick");
            target.AddComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(entry);
        });
        Host.Click(target);
        Host.Run(0.6f);
        // A lone click is reported as single once the 0.6 s wait has passed.
        Assert.Equal(new[] { "single" }, calls);

        // This pair of clicks, 0.2 s apart, adds only "double", so the first click of the pair is
        // not also counted as a single.
        Host.Click(target);
        Host.Run(0.2f);
        Host.Click(target);
        Host.Run(0.6f);
        Assert.Equal(new[] { "single", "double" }, calls);

        // SetEnable(false) stops both callbacks, so the count stays at 2.
        target.GetComponent<Click>().SetEnable(false);
        Host.Click(target);
        Host.Run(0.6f);
        Assert.Equal(2, calls.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PageArrowsAndDragsTurnOnlyToActivePagesAndTellTheFsm()
    {
        PagesManager pages = null;
        Button previous = null, next = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            var root = UI("Pages");
            var container = UI("Container", root);
            for (int i = 0; i < 3; i++) UI("Page" + i, container, typeof(CanvasGroup));
            // Page2 is disabled, so only pages 0 and 1 can be reached, and Next turns off once
            // page 1 is showing.
            container.transform.GetChild(2).gameObject.SetActive(false);
            previous = UI("Previous", root, typeof(Image), typeof(Button)).GetComponent<Button>();
            next = UI("Next", root, typeof(Image), typeof(Button)).GetComponent<Button>();
            fsm = root.AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Arrow");
            fsm.AddTransition("Idle", "ArrowSound", "Arrow");
            pages = root.AddComponent<PagesManager>();
            pages.pagesContainer = container.transform;
            pages.previousButton = previous;
            pages.nextButton = next;
            pages.playMakerFSM = fsm;
            previous.onClick.AddPersistentListener(pages, "PreviousPage");
            next.onClick.AddPersistentListener(pages, "NextPage");
        });
        Host.Step();
        Assert.False(previous.interactable);
        Host.Click(next);
        Host.Run(3f);
        Assert.Equal(1, pages.currentPage);
        // Page 1 leaves the container at x -1000 and makes only that page's CanvasGroup
        // interactable. The arrow also sends ArrowSound, which moves the FSM to Arrow.
        Assert.Equal(-1000f, pages.pagesContainer.localPosition.x, 0);
        Assert.False(next.interactable);
        Assert.False(pages.pagesContainer.GetChild(0).GetComponent<CanvasGroup>().interactable);
        Assert.True(pages.pagesContainer.GetChild(1).GetComponent<CanvasGroup>().interactable);
        Assert.Equal("Arrow", fsm.ActiveStateName);

        // A drag ending 300 to the left asks for the next page, which is inactive, so the page
        // stays at 1. A drag ending 300 to the right goes back to page 0.
        pages.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { pressPosition = Vector2.zero, position = new Vector2(-300f, 0f) });
        Assert.Equal(1, pages.currentPage);
        pages.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { pressPosition = Vector2.zero, position = new Vector2(300f, 0f) });
        Assert.Equal(0, pages.currentPage);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FadeAndLoadSceneActionsDarkenTheScreenAndLightItAgain()
    {
        Host.RegisterScene("Credits", () => new GameObject("Credits text"));
        FadeInOut fade = null;
        LoadSceneAction load = null;
        Host.Build(() =>
        {
            var menu = UI("Menu", null, typeof(Canvas));
            fade = ActionButton<FadeInOut>("Fade", menu);
            load = ActionButton<LoadSceneAction>("Credits", menu).Set("m_name", "Credits");
        });
        Host.Click(fade.gameObject);
        Host.Run(0.5f);
        // FadeInOut darkens to full progress within 0.5 s and lightens back to 0 during the next
        // 0.6 s.
        Assert.Equal(1f, PlaneFader.instance.progress);
        Host.Run(0.6f);
        Assert.Equal(0f, PlaneFader.instance.progress);

        Host.Click(load.gameObject);
        Host.Run(0.5f);
        Assert.Equal(1f, PlaneFader.instance.progress);
        Host.Run(0.6f);
        // LoadSceneAction fades to black, switches to the registered Credits scene (whose builder
        // makes the Credits text object), and fades back in.
        Assert.Equal("Credits", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Credits text"));
        Assert.Equal(0f, PlaneFader.instance.progress);
        Assert.Empty(Host.Errors);
    }
}
