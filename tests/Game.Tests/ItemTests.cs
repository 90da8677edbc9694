/*
 * Exercises carried items: taking one through its interactable, changing its state through actions
 * offered when the player is clicked, dropping it, and gating other interactables and a PlayMaker
 * check on the held item's state and properties. MakeItem turns an interactable with a single
 * pick-up action into an item, and ItemAction wraps reactions into a labelled Item.Action. Both
 * are used inside PlayerScene build callbacks. Another test runs a BodyConstructor placement
 * puzzle by taking parts and interacting with a table, counting the constructor's events. Host is
 * reset for each test, and each test ends by asserting that no errors were logged.
 */
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static PlayerScene;

// J9: items picked up, changed, checked, offered from the hand and dropped; the body-assembly puzzle.
public class ItemTests
{
    public ItemTests() { Host.Reset(); }

    static int Hash(string name) { return Animator.StringToHash(name); }

    // Back in the world, where it can be taken again.
    static void AssertLying(Item item)
    {
        // A dropped item has no parent and an enabled collider, unlike a held one, which is
        // parented to the hand or head with its collider off.
        Assert.Null(item.transform.parent);
        Assert.True(item.GetComponent<Collider>().enabled);
    }

    static Item.Action ItemAction(uint label, params Reaction[] reactions)
    {
        // Each action gets its own GameObject holding a ReactionCollection; label is the text
        // index shown on the action's panel button.
        var holder = new GameObject("Item action " + label).AddComponent<ReactionCollection>();
        holder.items = reactions;
        return new Item.Action { actionNameIndex = label, reactionCollection = holder };
    }

    // An item lying at the position, which the player takes through its interactable's only action.
    static Item MakeItem(string name, Vector3 position, params Item.State[] states)
    {
        Interactable lying = MakeInteractable(name, position, 1);
        var body = lying.gameObject.AddComponent<Rigidbody>();
        // Kinematic, so physics does not move the item while it lies in the scene or is carried.
        body.isKinematic = true;
        var item = lying.gameObject.AddComponent<Item>();
        item.states = states;
        // Action 0 of the lying interactable takes this item, so calling Interact(interactor, 0)
        // on it picks the item up directly.
        On<InteractorPickUpReaction>(lying, 0).item = item;
        return item;
    }

    [Fact]
    public void AnItemIsPickedUpChangesStateThroughItsOwnActionsAndIsDropped()
    {
        Item cup = null;
        var scene = new PlayerScene(s =>
        {
            // Fill switches the held item to its Full state; it sits on Empty's action, so it is
            // offered only while the cup is empty.
            var fill = new GameObject("Fill").AddComponent<InteractorItemStateReaction>();
            fill.hash = Hash("Full");
            cup = MakeItem("Cup", new Vector3(8, 0, 0),
                new Item.State { name = "Empty", actions = new[] { ItemAction(2, fill) } },
                new Item.State { name = "Full" });
            Item.Action drop = ItemAction(1, new GameObject("Drop").AddComponent<InteractorDropReaction>());
            // The controller's m_dropItemAction field receives the drop action with label 1,
            // offered for whatever is held.
            Set(s.controller, "m_dropItemAction", drop);
            var click = s.player.gameObject.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry();
            // Clicking the player's own object calls OnPlayerInteractableClick, which the test
            // expects to open the panel of actions for the held item.
            entry.callback.AddListener(data => s.controller.OnPlayerInteractableClick());
            click.triggers.Add(entry);
        });

        scene.WalkTo(new Vector3(6, 0, 0));
        Host.Step();
        Host.Click(PanelButtons()[0]);
        Host.RunUntil(() => scene.inventory.GetItem() == cup, 5);
        // Unlike the statue in the interaction tests, the cup is reached: the player walks all the
        // way to x 8 to take it.
        Assert.Equal(8, scene.player.position.x, 2);
        Assert.Same(scene.hand, cup.transform.parent);
        Assert.False(cup.GetComponent<Collider>().enabled);

        Host.Click(scene.player.gameObject);
        // The held state's action (label 2) is listed before the drop action (label 1).
        Assert.Equal(new[] { Language.GetTextAtIndex(2), Language.GetTextAtIndex(1) }, PanelLabels());
        Host.Click(PanelButtons()[0]);
        Host.Step();
        Assert.Equal("Full", cup.currentState.name);
        Assert.Empty(PanelButtons());

        Host.Click(scene.player.gameObject);
        // Full has no actions of its own, so only the drop remains.
        Assert.Equal(new[] { Language.GetTextAtIndex(1) }, PanelLabels());
        Host.Click(PanelButtons()[0]);
        Host.Step();
        Assert.Null(scene.inventory.GetItem());
        AssertLying(cup);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheHeldItemsStateAndPropertiesDecideWhatIsOfferedAndCompareHeldItemStateTellsIt()
    {
        Item cup = null;
        PlayMakerFSM fsm = null;
        var scene = new PlayerScene(s =>
        {
            // Full is the state the cup is in once taken, as the second CHECK shows.
            cup = MakeItem("Cup", Vector3.zero,
                new Item.State { name = "Full", properties = 3 },
                new Item.State { name = "Empty", properties = 1 });
            Interactable plant = MakeInteractable("Plant", new Vector3(8, 0, 0), 1, 2);
            On<InteractorItemStateCondition>(plant, 0).hash = Hash("Full");
            var empty = On<ItemStateReaction>(plant, 0);
            empty.item = cup;
            empty.stateHash = Hash("Empty");
            // Full carries properties 3 and Empty carries 1. The test expects this condition on 2
            // to hold while the full cup is held and to fail once the cup is emptied.
            On<InteractorPropertiesCondition>(plant, 1).properties = 2;

            fsm = new GameObject("Item FSM").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Check", new Frankenstein.PlayMaker.Actions.CompareHeldItemState
                { compareTo = "Full", isTrue = FsmEvent.GetFsmEvent("FULL"), isFalse = FsmEvent.GetFsmEvent("NOT") });
            fsm.AddState("Full");
            fsm.AddState("Not");
            fsm.AddState("Show", new Frankenstein.PlayMaker.Actions.ShowAllInteractionPanels());
            // Global transitions let CHECK and SHOW enter from any state, so the FSM needs no path
            // back to Idle between checks.
            fsm.AddGlobalTransition("CHECK", "Check");
            fsm.AddGlobalTransition("SHOW", "Show");
            fsm.AddTransition("Check", "FULL", "Full");
            fsm.AddTransition("Check", "NOT", "Not");
        });

        fsm.SendEvent("CHECK");
        // Nothing is held yet, so the comparison takes the isFalse event.
        Assert.Equal("Not", fsm.ActiveStateName);
        // Interact on action 0 picks the cup up at once; the step lets the pick-up finish before
        // the next check.
        cup.GetComponent<Interactable>().Interact(scene.interactor, 0);
        Host.Step();
        fsm.SendEvent("CHECK");
        Assert.Equal("Full", fsm.ActiveStateName);

        scene.WalkTo(new Vector3(6, 0, 0));
        Host.Step();
        // Both actions are offered while the full cup is held, because the state condition and the
        // properties condition both pass.
        Assert.Equal(new[] { Language.GetTextAtIndex(1), Language.GetTextAtIndex(2) }, PanelLabels());
        Host.Click(PanelButtons()[0]);
        Host.RunUntil(() => cup.currentState.name == "Empty", 5);

        fsm.SendEvent("SHOW");
        // After emptying, neither condition holds, so the rebuilt panel is empty.
        Assert.Empty(PanelButtons());
        fsm.SendEvent("CHECK");
        Assert.Equal("Not", fsm.ActiveStateName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheBodyIsBuiltLegsFirstThenTorsoThenArmsAndHeadAndAPartOutOfOrderIsRefused()
    {
        BodyConstructor body = null;
        Interactable table = null;
        var parts = new System.Collections.Generic.Dictionary<string, Item>();
        int placed = 0, failed = 0, finished = 0;
        var scene = new PlayerScene(s =>
        {
            body = new GameObject("Body").AddComponent<BodyConstructor>();
            // PlaceHeldObject works on the item in this inventory, which is why the inventory is
            // empty once the head is placed.
            body.playerInventory = s.inventory;
            body.Head = Renderer("Head"); body.Torso = Renderer("Torso");
            body.LeftArm = Renderer("Left arm"); body.RightArm = Renderer("Right arm");
            body.LeftLeg = Renderer("Left leg"); body.RightLeg = Renderer("Right leg");
            // These counters record each event, so the assertions can check how many placements,
            // refusals and completions happened.
            body.OnPlaceBodyPart.AddListener(() => placed++);
            body.OnFailPlace.AddListener(() => failed++);
            body.OnFinish.AddListener(() => finished++);

            table = MakeInteractable("Table", Vector3.zero, 1);
            var place = On<SendMethodReaction>(table, 0);
            place.reaction.AddListener(body.PlaceHeldObject);

            foreach (var (name, kind) in new[] { ("torso", BodyConstructor.BodyParts.Torso), ("leg 1", BodyConstructor.BodyParts.Leg),
                ("leg 2", BodyConstructor.BodyParts.Leg), ("arm 1", BodyConstructor.BodyParts.Arm), ("arm 2", BodyConstructor.BodyParts.Arm),
                ("head", BodyConstructor.BodyParts.Head) })
            {
                Item item = MakeItem(name, Vector3.zero, new Item.State { name = "BodyPart" });
                var part = item.gameObject.AddComponent<BodyPart>();
                part.part = kind;
                // Each part carries its own sprite instance, so the test can check by reference
                // which renderer received it.
                part.image = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
                parts[name] = item;
            }
        });

        void TakeAndPlace(string name)
        {
            // Interact on action 0 picks the part up, and the step lets that finish before the
            // table's reaction tries to place it.
            parts[name].GetComponent<Interactable>().Interact(scene.interactor, 0);
            Host.Step();
            table.Interact(scene.interactor, 0);
            Host.Step();
        }

        TakeAndPlace("torso");
        // Placing the torso first is refused: one failure, no placement, and the torso stays in
        // hand.
        Assert.Equal((0, 1), (placed, failed));
        Assert.Same(parts["torso"], scene.inventory.GetItem());

        // The order here is legs, then torso, then arms, so all five are accepted; the counts show
        // that finishing needs the head as well.
        foreach (string name in new[] { "leg 1", "leg 2", "torso", "arm 1", "arm 2" }) TakeAndPlace(name);
        Assert.Equal((5, 1, 0), (placed, failed, finished));
        // The first leg placed fills the left side and the second fills the right.
        Assert.Same(parts["leg 1"].GetComponent<BodyPart>().image, body.LeftLeg.sprite);
        Assert.Same(parts["leg 2"].GetComponent<BodyPart>().image, body.RightLeg.sprite);
        // Once placed, a part's own object is deactivated.
        Assert.False(parts["arm 2"].gameObject.activeSelf);

        TakeAndPlace("head");
        Assert.Equal((6, 1, 1), (placed, failed, finished));
        // The head renderer starts disabled (see Renderer) and is enabled by the final placement.
        Assert.True(body.Head.enabled);
        Assert.Null(scene.inventory.GetItem());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TakingAnotherItemDropsTheHeldOneATwoHandedItemIsCarriedAtTheHeadAndADropCanPutItInPlace()
    {
        Item cup = null, crate = null;
        Interactable shelf = null;
        var scene = new PlayerScene(s =>
        {
            cup = MakeItem("Cup", new Vector3(1, 0, 0), new Item.State { name = "Cup" });
            crate = MakeItem("Crate", new Vector3(-1, 0, 0), new Item.State { name = "Crate" });
            // A two-handed item with handles half a unit to either side of its centre; the test
            // expects it to be carried at the head rather than the hand.
            crate.twoHands = true;
            crate.leftHandle = new GameObject("Left").transform;
            crate.leftHandle.SetParent(crate.transform, false);
            crate.leftHandle.localPosition = new Vector3(-0.5f, 0, 0);
            crate.rightHandle = new GameObject("Right").transform;
            crate.rightHandle.SetParent(crate.transform, false);
            crate.rightHandle.localPosition = new Vector3(0.5f, 0, 0);
            shelf = MakeInteractable("Shelf", new Vector3(0, 0, 2), 1);
            var put = On<InteractorDropReaction>(shelf, 0);
            // The chained assignment sets all three flags to true.
            put.specificLocation = put.deactivateItemCollider = put.SetChildOfLocation = true;
            put.location = new GameObject("Spot").transform;
            put.location.SetParent(shelf.transform, false);
            // Spot sits one unit above the shelf at (0, 0, 2), so its world position is (0, 1, 2),
            // where the crate is expected to land.
            put.location.localPosition = new Vector3(0, 1, 0);
        });

        cup.GetComponent<Interactable>().Interact(scene.interactor, 0);
        Host.Step();
        // Taking the crate while holding the cup leaves a single item in the inventory and the cup
        // lying.
        crate.GetComponent<Interactable>().Interact(scene.interactor, 0);
        Host.Step();

        Assert.Same(crate, scene.inventory.GetItem());
        Assert.Single(scene.inventory.m_items);
        Assert.Same(scene.head, crate.transform.parent);
        AssertLying(cup);

        shelf.Interact(scene.interactor, 0);
        Host.Step();
        Assert.Null(scene.inventory.GetItem());
        // Parented to Spot with its collider off, the crate is placed rather than lying, so
        // AssertLying would fail here.
        Assert.Same(shelf.transform.Find("Spot"), crate.transform.parent);
        Assert.Equal(new Vector3(0, 1, 2), crate.transform.position);
        Assert.False(crate.GetComponent<Collider>().enabled);
        Assert.Empty(Host.Errors);
    }

    static SpriteRenderer Renderer(string name)
    {
        var renderer = new GameObject(name).AddComponent<SpriteRenderer>();
        // Renderers start disabled, so their enabled flag shows which body parts were placed.
        renderer.enabled = false;
        return renderer;
    }
}
