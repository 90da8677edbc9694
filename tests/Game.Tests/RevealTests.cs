/*
 * Tests reveal behaviour by building objects in Host.Build, moving a Player-tagged transform or
 * the mouse, advancing time with Host.Run, Frames or Step, then asserting alphas, scales, FSM
 * state names and positions. The constructor resets Host and parks the player at x = -10, clear of
 * every built object, so trigger groups start unrevealed. Helpers build either three sprites under
 * a Solo_RevealAnimationManager or a row of two-state fog FSMs. Alphas reports -1 for a
 * switched-off renderer, so hidden and transparent can be told apart. Every test ends by requiring
 * Host.Errors to be empty.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// J14: reveal groups and their animation managers, the white-lab fog puzzle, position swaps.
public class RevealTests
{
    /// <summary>
    /// The one Player transform each test moves to set off trigger groups.
    /// </summary>
    Transform m_player;

    public RevealTests()
    {
        Host.Reset();
        m_player = Host.Build(() => new GameObject("Player") { tag = "Player" }.transform);
        m_player.position = new Vector3(-10, 0, 0);
    }

    /// <summary>
    /// Each call makes a fresh RevealTemplate, so a test may change one template's fields without
    /// touching another's.
    /// </summary>
    static RevealTemplate Template(PlaymakerCustomEnums.RevealType reveal, PlaymakerCustomEnums.RevealType hide)
    {
        var template = ScriptableObject.CreateInstance<RevealTemplate>();
        template.revealType = reveal;
        template.hideType = hide;
        return template;
    }

    // Sprites on objects at x = 0, 4, 8 under a group revealed by a manager, set up as the editor's list button does.
    static Solo_RevealAnimationManager Group(RevealTemplate template, RevealGroup.Type type, out RevealGroup group)
    {
        // Each tree has a Sprite child at its local origin, so renderer i sits at x = 4i.
        var root = new GameObject("Trees");
        for (int i = 0; i < 3; i++)
        {
            var tree = new GameObject("Tree " + i);
            tree.transform.SetParent(root.transform);
            tree.transform.position = new Vector3(4 * i, 0, 0);
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(tree.transform, false);
        }
        // Every group built here starts with actAsTrigger true and a spread speed of 2. The
        // Normal-type test turns actAsTrigger off after the build.
        group = root.AddComponent<RevealGroup>();
        group.type = type;
        group.actAsTrigger = true;
        group.spreadSpeed = 2f;
        var manager = root.AddComponent<Solo_RevealAnimationManager>();
        manager.template = template;
        // UpdateLists runs after template and startState are set and before the manager is linked
        // to the group.
        manager.startState = Solo_RevealAnimationManager.RevealProgress.Hide;
        manager.UpdateLists();
        group.animationManager = manager;
        return manager;
    }

    /// <summary>
    /// An inactive renderer gives -1 rather than its alpha. The order follows manager.renderers.
    /// </summary>
    static float[] Alphas(Solo_RevealAnimationManager manager)
    {
        return manager.renderers.Select(r => r.gameObject.activeInHierarchy ? r.color.a : -1f).ToArray();
    }

    [Fact]
    public void WalkingNearAGroupSpreadsItsRevealFromTheNearestObject()
    {
        // group is filled through the out parameter inside the build lambda, so it holds the group
        // once Host.Build returns.
        RevealGroup group = null;
        int reveals = 0;
        Solo_RevealAnimationManager trees = Host.Build(() => Group(Template(PlaymakerCustomEnums.RevealType.FADE, PlaymakerCustomEnums.RevealType.FADE), RevealGroup.Type.Spread, out group));
        group.onReveal.AddListener(() => reveals++);
        Host.Step();
        Assert.Equal(new[] { -1f, -1f, -1f }, Alphas(trees));

        // At x = -1 the player is 1 unit from tree 0, the nearest of the three, so only tree 0
        // begins to fade in.
        m_player.position = new Vector3(-1, 0, 0);
        Host.Run(0.5f);
        Assert.InRange(Alphas(trees)[0], 0.4f, 0.6f);
        Assert.Equal(new[] { -1f, -1f }, Alphas(trees).Skip(1));

        // The next one 4 units away comes 2 seconds later (spread speed 2), the last 2 seconds after.
        Host.Run(2f);
        // At 2.5 s tree 0 is complete and tree 1, started at 2 s, is halfway. Tree 2 starts at 4
        // s, so it is still off.
        Assert.Equal(1f, Alphas(trees)[0]);
        Assert.InRange(Alphas(trees)[1], 0.4f, 0.6f);
        Assert.Equal(-1f, Alphas(trees)[2]);
        Host.Run(3f);
        // By 5.5 s tree 2 has had 1.5 s, enough to finish. onReveal has fired once for the whole
        // group, not once per tree.
        Assert.Equal(new[] { 1f, 1f, 1f }, Alphas(trees));
        Assert.Equal(1, reveals);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PopFadeOrBothRevealAndHidingTakesThemBack()
    {
        RevealGroup group = null;
        RevealTemplate template = Template(PlaymakerCustomEnums.RevealType.POP, PlaymakerCustomEnums.RevealType.FADE);
        template.revealSpeed = 2f;
        Solo_RevealAnimationManager trees = Host.Build(() => Group(template, RevealGroup.Type.Normal, out group));
        // With the trigger off, only the explicit Reveal call below reveals. A Normal group shows
        // all three together.
        group.actAsTrigger = false;
        // The middle tree is the one checked for scale.
        Transform tree = trees.targets[1];
        Host.Step();

        // Popping: full alpha, growing from nothing.
        group.Reveal(trees.targets[0]);
        Host.Run(0.25f);
        // Popping sets full alpha at once while the scale grows. Half size at 0.25 s fits a pop
        // lasting 0.5 s at revealSpeed 2.
        Assert.Equal(new[] { 1f, 1f, 1f }, Alphas(trees));
        Assert.InRange(tree.localScale.x, 0.4f, 0.6f);
        Host.Run(0.5f);
        Assert.Equal(Vector3.one, tree.localScale);

        // Hiding fades them out at full size, then they are switched off.
        trees.HideAll();
        // The FADE hide is about halfway at 0.5 s and keeps full scale. By 1.1 s every renderer is
        // switched off.
        Host.Run(0.5f);
        Assert.InRange(Alphas(trees)[1], 0.4f, 0.6f);
        Assert.Equal(Vector3.one, tree.localScale);
        Host.Run(0.6f);
        Assert.Equal(new[] { -1f, -1f, -1f }, Alphas(trees));

        // Revealing all again, both fading and popping.
        trees.SetTemplate(Template(PlaymakerCustomEnums.RevealType.FADE_AND_POP, PlaymakerCustomEnums.RevealType.FADE));
        // SetTemplate swaps the template on the existing manager. With FADE_AND_POP, both alpha
        // and scale are about half after 0.5 s.
        trees.RevealAll();
        Host.Run(0.5f);
        Assert.InRange(Alphas(trees)[1], 0.4f, 0.6f);
        Assert.InRange(tree.localScale.x, 0.4f, 0.6f);
        Assert.Empty(Host.Errors);
    }

    // Fog FSMs along x, each shown by a "Reveal" event.
    static PlayMakerFSM[] Fogs(params float[] xs)
    {
        // Hidden is added first and is the state the tests expect before any Reveal event arrives.
        return xs.Select(x =>
        {
            var fsm = new GameObject("Fog " + x).AddComponent<PlayMakerFSM>();
            fsm.transform.position = new Vector3(x, 0, 0);
            fsm.AddState("Hidden");
            fsm.AddState("Shown");
            fsm.AddTransition("Hidden", "Reveal", "Shown");
            return fsm;
        }).ToArray();
    }

    static string[] States(PlayMakerFSM[] fsms) { return fsms.Select(f => f.ActiveStateName).ToArray(); }

    [Fact]
    public void ANormalizedSpreadSendsEachFsmItsRevealEventAlongTheSpreadDuration()
    {
        PlayMakerFSM[] fsms = null;
        Host.Build(() =>
        {
            // The FSM_RAM is cast back from animationManager to set FSMs. Fogs sit at x = 0, 4 and
            // 8.
            fsms = Fogs(0, 4, 8);
            var group = new GameObject("Fogs").AddComponent<RevealGroup>();
            group.type = RevealGroup.Type.NormalizedSpread;
            group.actAsTrigger = true;
            group.spreadDuration = 3f;
            group.animationManager = group.gameObject.AddComponent<FSM_RAM>();
            ((FSM_RAM)group.animationManager).FSMs = fsms;
        });
        Host.Step();

        // Entered from the far end: the nearest at once, the middle at half the duration, the farthest at its end.
        m_player.position = new Vector3(9, 0, 0);
        Host.Frames(2);
        Assert.Equal(new[] { "Hidden", "Hidden", "Shown" }, States(fsms));
        // 1.6 s is just past half of the 3 s spread duration, so the middle fog is shown. Fog 0
        // waits for the end, which the next 1.5 s run reaches.
        Host.Run(1.6f);
        Assert.Equal(new[] { "Hidden", "Shown", "Shown" }, States(fsms));
        Host.Run(1.5f);
        Assert.Equal(new[] { "Shown", "Shown", "Shown" }, States(fsms));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DraggingTheMouseOverTheWhiteLabRevealsFogsAndEndsWhenFewAreLeft()
    {
        PlayMakerFSM[] fogs = null;
        PlayMakerFSM end = null;
        Camera camera = null;
        Transform focus = null, reveal = null;
        Host.Build(() =>
        {
            // An orthographic camera 10 up looking down, over ground whose top face is y = 0.
            // Point maps an x on that plane to a mouse position and lets 0.2 s pass.
            camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.orthographic = true;
            camera.transform.position = new Vector3(0, 10, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            var ground = new GameObject("Ground") { layer = 8 }.AddComponent<BoxCollider>();
            ground.size = new Vector3(100, 1, 100);
            ground.center = new Vector3(0, -0.5f, 0);

            // Fogs at x = 1.5, 4, 7 and 10. With distanceFromPlayer 1 and a first-click bonus of
            // 3, a click at x = 0 reaches the fog at 1.5.
            fogs = Fogs(1.5f, 4, 7, 10);
            end = new GameObject("End").AddComponent<PlayMakerFSM>();
            end.AddState("Waiting");
            end.AddState("Ended");
            end.AddTransition("Waiting", "Activate", "Ended");

            var group = new GameObject("Fogs").AddComponent<RevealGroup_WhiteLabo>();
            group.actAsTrigger = true;
            group.distanceFromPlayer = 1f;
            group.animationManager = group.gameObject.AddComponent<FSM_RAM>();
            ((FSM_RAM)group.animationManager).FSMs = fogs;
            var head = new GameObject("Head").AddComponent<head_whiteLabo>();
            group.headSc = head;
            head.revealGroup = group;
            head.headFocus = focus = new GameObject("Focus").transform;
            reveal = new GameObject("Reveal").transform;
            head.goReveal = reveal.gameObject;
            head.distanceBonusFirstClick = 3f;
            head.nbrOfFogs = 4;
            head.m_remainingFogThreshold = 0.5f;
            head.End = end;
        });
        void Point(float x) { Host.SetMousePosition(camera.WorldToScreenPoint(new Vector3(x, 0, 0))); Host.Run(0.2f); }
        Host.Step();

        // The first click reveals farther, for a moment.
        Host.PressKey(KeyCode.Mouse0);
        Point(0);
        Assert.Equal(new[] { "Shown", "Hidden", "Hidden", "Hidden" }, States(fogs));
        // Once the bonus has passed, x = 5.5 is 1.5 from the fog at 4, beyond distance 1, so
        // nothing new shows.
        Point(5.5f);
        Assert.Equal(new[] { "Shown", "Hidden", "Hidden", "Hidden" }, States(fogs));
        Point(4);
        Assert.Equal(new[] { "Shown", "Shown", "Hidden", "Hidden" }, States(fogs));
        // Two of four revealed leaves 2/4 = 0.5, not below the 0.5 threshold, so End still waits.
        Assert.Equal("Waiting", end.ActiveStateName);

        // Three of four revealed leaves less than half: the end starts.
        Point(7);
        // Three revealed leaves 1/4 = 0.25, below 0.5, so End takes its Activate transition.
        Assert.Equal("Ended", end.ActiveStateName);

        // Only a held button moves the reveal; the head's focus eases after it.
        Host.ReleaseKey(KeyCode.Mouse0);
        Point(10);
        Assert.Equal("Hidden", fogs[3].ActiveStateName);
        // With the button released, the reveal object stays at x = 7, the last held position, and
        // the fog at 10 stays hidden.
        Assert.Equal(7f, reveal.position.x, 3);
        Host.Run(3f);
        Assert.Equal(7f, focus.position.x, 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheNearestShareOfASwapGroupFadesOutSwapsPlacesAndFadesBackIn()
    {
        // Player at the origin with stones at x = 1..4, so stones 1 and 2 are nearest.
        m_player.position = Vector3.zero;
        PositionSwapGroup swap = Host.Build(() =>
        {
            var group = new GameObject("Swap").AddComponent<PositionSwapGroup>();
            group.objs = Enumerable.Range(1, 4).Select(x =>
            {
                var sprite = new GameObject("Stone " + x).AddComponent<SpriteRenderer>();
                sprite.transform.position = new Vector3(x, 0, 0);
                if (x == 1)
                {
                    // Stone 1's colour also goes through a GlobalColor in Sprite mode; its alpha
                    // is still checked like the others.
                    var global = sprite.gameObject.AddComponent<GlobalColor>();
                    global.mode = GlobalColor.Mode.Sprite;
                    global.spriteRenderer = sprite;
                }
                return sprite.transform;
            }).ToArray();
            group.percentage = 0.75f;
            group.from = new Vector2(1, 1);
            group.to = new Vector2(2, 2);
            return group;
        });
        float[] Xs() { return swap.objs.Select(o => o.position.x).ToArray(); }
        float[] Alphas() { return swap.objs.Select(o => o.GetComponent<SpriteRenderer>().color.a).ToArray(); }

        // Progress 1 (as an emotion event gives it) makes each fade take 2 seconds.
        swap.progress = 1f;
        Host.Run(1f);
        // At 1 s, stones 1 and 2 are halfway faded out and stones 3 and 4 are untouched. Rounding
        // to one decimal absorbs frame timing.
        Assert.Equal(new[] { 0.5f, 0.5f, 1f, 1f }, Alphas().Select(a => (float)System.Math.Round(a, 1)));
        Host.Run(1.1f);
        // After about 2.1 s the first two have swapped x and stone 1 has started to fade back in.
        Assert.Equal(new[] { 2f, 1f, 3f, 4f }, Xs());
        Assert.True(Alphas()[0] > 0f && Alphas()[0] < 0.2f);

        swap.enabled = false;
        // Disabling the group puts every stone back at its starting x.
        Assert.Equal(new[] { 1f, 2f, 3f, 4f }, Xs());
        Assert.Empty(Host.Errors);
    }
}
