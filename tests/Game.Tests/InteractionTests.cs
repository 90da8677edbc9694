/*
 * Drives a scripted scene of a player and an interactable statue through the interaction panel,
 * then checks what the interaction did to the world. Each test instance gets its own temporary
 * resources folder, which is handed to Host before any scene is built and deleted in Dispose.
 * PlayerScene's build callback places the objects and attaches conditions and reactions to
 * numbered actions. The tests then walk the player with WalkTo, advance frames with Host.Step, Run
 * and RunUntil, click panel buttons, and end by asserting that Host logged no errors.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayerScene;

// J8: the player comes near an interactable, the panel offers its actions, a click walks there and interacts.
public class InteractionTests : IDisposable
{
    /// <summary>
    /// A new GUID for each test instance means runs never share a folder; Dispose removes it
    /// recursively.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "interaction-tests-" + Guid.NewGuid());
    static int Hash(string name) { return Animator.StringToHash(name); }
    /// <summary>
    /// True once a reaction has added the named tag to the global FictionGlobalObjects instance;
    /// tags are stored by Animator hash, like every other name in these tests.
    /// </summary>
    static bool GlobalTag(string name) { return FictionEngine.Engine.FictionGlobalObjects.instance.ContainsTag(Hash(name)); }

    public InteractionTests()
    {
        Directory.CreateDirectory(m_folder);
        // Reset takes the folder first and AddResourcesFolder then registers it, so the file the
        // first test writes there can be loaded by TextManager.
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    [Fact]
    public void ComingNearOffersThePassingActionsAndAClickWalksThereAndRunsItsReactions()
    {
        Directory.CreateDirectory(Path.Combine(m_folder, "Text/Statue"));
        // The line is keyed by the hash of "statue line", the same hash the statue's TextReaction
        // asks for, so its text reaching the screen shows that reaction ran.
        File.WriteAllText(Path.Combine(m_folder, "Text/Statue/Statue_0.json"),
            "{\"lines\":[{\"m_hash\":" + Hash("statue line") + ",\"m_text\":\"A cold stone face.\"}]}");
        TextManager.LoadFile("Statue", true);

        int sent = 0;
        GameObject lamp = null, dust = null, chest = null;
        EmotionCollection emotions = null;
        var scene = new PlayerScene(s =>
        {
            emotions = new GameObject("Emotions").AddComponent<EmotionCollection>();
            emotions.states = new[] { new ProgressiveState("Joy") };
            var text = new GameObject("Message").AddComponent<Text>();
            Add<TextUI>(text.gameObject, ("m_text", text));
            lamp = new GameObject("Lamp");
            lamp.SetActive(false);
            dust = new GameObject("Dust");
            chest = new GameObject("Chest");
            chest.SetActive(false);

            // The trailing 1 and 2 are the label indexes of actions 0 and 1, which the panel shows
            // through Language.GetTextAtIndex.
            Interactable statue = MakeInteractable("Statue", new Vector3(8, 0, 0), 1, 2);
            var joy = On<EmotionReaction>(statue, 0);
            joy.op = '+'; joy.value = 10; joy.emotionHash = Hash("Joy"); joy.duration = 0.5f;
            On<SetActiveReaction>(statue, 0).targets = new[] { lamp };
            var send = On<SendMethodReaction>(statue, 0);
            send.reaction.AddListener(() => sent++);
            On<FictionGlobalTagReaction>(statue, 0).tagHash = Hash("statue seen");
            On<TextReaction>(statue, 0).hash = Hash("statue line");
            // This second SetActiveReaction waits one second before deactivating dust, so dust is
            // still active right after the interaction and is off only after Host.Run(1).
            var later = On<SetActiveReaction>(statue, 0);
            later.targets = new[] { dust };
            later.value = false;
            later.delay = 1;

            // Action 1 needs the "key" tag, which nothing sets in this test, so it is never
            // offered and chest stays inactive.
            On<GlobalTagCondition>(statue, 1).tagHash = Hash("key");
            On<SetActiveReaction>(statue, 1).targets = new[] { chest };
        });

        scene.WalkTo(new Vector3(6, 0, 0));
        Host.Step();
        // Only action 0's label appears, because action 1's condition fails.
        Assert.Equal(new[] { Language.GetTextAtIndex(1) }, PanelLabels());

        Host.Click(PanelButtons()[0]);
        Assert.Empty(PanelButtons());
        // The interaction holds from its start until the animator is back in a Locomotion state.
        Host.RunUntil(() => scene.interactor.isInteracting || lamp.activeSelf, 5);
        Assert.True(scene.interactor.isInteracting);
        // While the animator is in Use, isInteracting stays true as the reactions run; it turns
        // false only after Idle is played and one frame passes.
        scene.interactor.animator.Play("Use");
        Host.RunUntil(() => lamp.activeSelf, 5);
        Assert.True(scene.interactor.isInteracting);
        scene.interactor.animator.Play("Idle");
        Host.Step();
        Assert.False(scene.interactor.isInteracting);
        // The player stops at x 6.2, short of the statue at x 8, so the interaction is made from a
        // distance.
        Assert.Equal(6.2f, scene.player.position.x, 2);
        Assert.Equal(1, sent);
        Assert.True(GlobalTag("statue seen"));
        Assert.Contains("A cold stone face.", Host.ScreenText());
        Assert.True(dust.activeSelf);

        Host.Run(1);
        Assert.False(dust.activeSelf);
        // EmotionReaction added 10 to Joy over its 0.5 second duration, which has passed by this
        // point.
        Assert.Equal(10, emotions.GetStateValue(Hash("Joy")), 3);
        Assert.False(chest.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePanelIsBuiltAnewFromTheConditionsEachTimeAndClosesWhenThePlayerWalksAway()
    {
        PlayMakerFSM fsm = null;
        var scene = new PlayerScene(s =>
        {
            Interactable statue = MakeInteractable("Statue", new Vector3(8, 0, 0), 1, 2);
            // The condition watches action 0's own collection; the test expects action 0 to be
            // withdrawn once it has run.
            var once = On<ExecutionNumberCondition>(statue, 0);
            once.collection = statue.conditionCollections[0];
            once.symbol = 1;
            On<FictionGlobalTagReaction>(statue, 0).tagHash = Hash("key");
            On<GlobalTagCondition>(statue, 1).tagHash = Hash("key");

            fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            // Here the panel is reopened only by the FSM's ShowAllInteractionPanels action after
            // the interaction closed it.
            fsm.AddState("Show", new Frankenstein.PlayMaker.Actions.ShowAllInteractionPanels());
            fsm.AddTransition("Idle", "SHOW", "Show");
            fsm.AddTransition("Show", "FINISHED", "Idle");
        });

        scene.WalkTo(new Vector3(6, 0, 0));
        Host.Step();
        Host.Click(PanelButtons()[0]);
        Host.RunUntil(() => GlobalTag("key"), 5);
        Assert.Empty(PanelButtons());

        fsm.SendEvent("SHOW");
        // The rebuilt panel drops the spent action 0 and now offers action 1, whose "key" tag
        // action 0 set.
        Assert.Equal(new[] { Language.GetTextAtIndex(2) }, PanelLabels());

        Host.Step();
        // Walking back to the origin, far from the statue at x 8, closes the panel within a frame.
        scene.WalkTo(new Vector3(0, 0, 0));
        Host.Step();
        Assert.Empty(PanelButtons());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AGroundClickOnTheWayGivesTheChosenInteractionUp()
    {
        GameObject lamp = null;
        var scene = new PlayerScene(s =>
        {
            lamp = new GameObject("Lamp");
            lamp.SetActive(false);
            Interactable statue = MakeInteractable("Statue", new Vector3(8, 0, 0), 1);
            On<SetActiveReaction>(statue, 0).targets = new[] { lamp };
            // maxInteractingDistance is 1 and the ground click target x 7.5 lies 0.5 from the
            // statue at x 8. The lamp staying off therefore shows that the ground click cancelled
            // the action, not that the player stopped short.
            statue.maxInteractingDistance = 1;
        });

        scene.WalkTo(new Vector3(5.8f, 0, 0));
        Host.Step();
        Host.Click(PanelButtons()[0]);
        Host.Step();
        scene.WalkTo(new Vector3(7.5f, 0, 0));
        Host.Run(1);
        Assert.False(lamp.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
