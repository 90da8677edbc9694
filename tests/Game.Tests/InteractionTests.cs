using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J8: the player comes near an interactable, the panel offers its actions, a click walks there and interacts.
public class InteractionTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "interaction-tests-" + Guid.NewGuid());
    static int Hash(string name) { return Animator.StringToHash(name); }
    static bool GlobalTag(string name) { return FictionEngine.Engine.FictionGlobalObjects.instance.ContainsTag(Hash(name)); }

    public InteractionTests()
    {
        Directory.CreateDirectory(m_folder);
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    // An interactable at x = 8 with one ConditionCollection per reaction list, its conditions on the same object.
    static Interactable Statue(params (uint action, Condition[] conditions, Reaction[] reactions)[] actions)
    {
        var statue = new GameObject("Statue");
        statue.transform.position = new Vector3(8, 0, 0);
        var box = statue.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 1, 0);
        var interactable = statue.AddComponent<Interactable>();
        interactable.conditionCollections = actions.Select(a =>
        {
            var go = new GameObject("Action " + a.action);
            go.transform.SetParent(statue.transform, false);
            var reactions = go.AddComponent<ReactionCollection>();
            reactions.items = a.reactions;
            var collection = go.AddComponent<ConditionCollection>();
            collection.actionNameIndex = a.action;
            collection.items = a.conditions;
            collection.reactionCollection = reactions;
            collection.onBeginMove = new UnityEngine.Events.UnityEvent();
            return collection;
        }).ToArray();
        return interactable;
    }

    static T On<T>(Interactable interactable, uint action) where T : Component
    {
        return interactable.transform.Find("Action " + action).gameObject.AddComponent<T>();
    }

    static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.05f; }
    static Button[] PanelButtons() { return Host.VisibleButtons().Where(b => b.GetComponent<InteractionButton>() != null).ToArray(); }
    static string Label(Button b) { return b.GetComponentInChildren<Text>().text; }

    [Fact]
    public void ComingNearOffersThePassingActionsAndAClickWalksThereAndRunsItsReactions()
    {
        Directory.CreateDirectory(Path.Combine(m_folder, "Text/Statue"));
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
            PlayerScene.Add<TextUI>(text.gameObject, ("m_text", text));
            lamp = new GameObject("Lamp");
            lamp.SetActive(false);
            dust = new GameObject("Dust");
            chest = new GameObject("Chest");
            chest.SetActive(false);

            Interactable statue = Statue((1, new Condition[0], new Reaction[0]), (2, new Condition[0], new Reaction[0]));
            var joy = On<EmotionReaction>(statue, 1);
            joy.op = '+'; joy.value = 10; joy.emotionHash = Hash("Joy"); joy.duration = 0.5f;
            var light = On<SetActiveReaction>(statue, 1);
            light.targets = new[] { lamp };
            var send = On<SendMethodReaction>(statue, 1);
            send.reaction = new UnityEngine.Events.UnityEvent();
            send.reaction.AddListener(() => sent++);
            var tag = On<FictionGlobalTagReaction>(statue, 1);
            tag.tagHash = Hash("statue seen");
            var say = On<TextReaction>(statue, 1);
            say.hash = Hash("statue line");
            var later = On<SetActiveReaction>(statue, 1);
            later.targets = new[] { dust };
            later.value = false;
            later.delay = 1;
            statue.conditionCollections[0].reactionCollection.items = new Reaction[] { joy, light, send, tag, say, later };

            var needsKey = On<GlobalTagCondition>(statue, 2);
            needsKey.tagHash = Hash("key");
            var open = On<SetActiveReaction>(statue, 2);
            open.targets = new[] { chest };
            statue.conditionCollections[1].items = new Condition[] { needsKey };
            statue.conditionCollections[1].reactionCollection.items = new Reaction[] { open };
        });

        scene.WalkTo(new Vector3(6, 0, 0));
        Host.Step();
        Button[] offered = PanelButtons();
        Assert.Equal(new[] { Language.GetTextAtIndex(1) }, offered.Select(Label));

        Host.Click(offered[0]);
        Assert.Empty(PanelButtons());
        Host.RunUntil(() => lamp.activeSelf, 5);
        Assert.True(Near(scene.player.position, new Vector3(6.2f, 0, 0)), scene.player.position.ToString());
        Assert.Equal(1, sent);
        Assert.True(GlobalTag("statue seen"));
        Assert.Contains("A cold stone face.", Host.ScreenText());
        Assert.True(dust.activeSelf);

        Host.Run(1);
        Assert.False(dust.activeSelf);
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
            Interactable statue = Statue((1, new Condition[0], new Reaction[0]), (2, new Condition[0], new Reaction[0]));
            var once = On<ExecutionNumberCondition>(statue, 1);
            once.collection = statue.conditionCollections[0];
            once.symbol = 1;
            var giveKey = On<FictionGlobalTagReaction>(statue, 1);
            giveKey.tagHash = Hash("key");
            statue.conditionCollections[0].items = new Condition[] { once };
            statue.conditionCollections[0].reactionCollection.items = new Reaction[] { giveKey };
            var needsKey = On<GlobalTagCondition>(statue, 2);
            needsKey.tagHash = Hash("key");
            statue.conditionCollections[1].items = new Condition[] { needsKey };

            fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Show", new Frankenstein.PlayMaker.Actions.ShowAllInteractionPanels());
            fsm.AddTransition("Idle", "SHOW", "Show");
            fsm.AddTransition("Show", "FINISHED", "Idle");
        });

        scene.WalkTo(new Vector3(6, 0, 0));
        Host.Step();
        Host.Click(PanelButtons().Single());
        Host.RunUntil(() => GlobalTag("key"), 5);
        Assert.Empty(PanelButtons());

        fsm.SendEvent("SHOW");
        Assert.Equal(new[] { Language.GetTextAtIndex(2) }, PanelButtons().Select(Label));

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
            Interactable statue = Statue((1, new Condition[0], new Reaction[0]));
            var light = On<SetActiveReaction>(statue, 1);
            light.targets = new[] { lamp };
            statue.conditionCollections[0].reactionCollection.items = new Reaction[] { light };
            statue.maxInteractingDistance = 1;
        });

        scene.WalkTo(new Vector3(5.8f, 0, 0));
        Host.Step();
        Host.Click(PanelButtons().Single());
        Host.Step();
        scene.WalkTo(new Vector3(7.5f, 0, 0));
        Host.Run(1);
        Assert.False(lamp.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
