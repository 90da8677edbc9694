// The scene the player jobs share, set up as the inspector would: a camera looking down on walkable
// ground (clicks go to PlayerController.OnGroundClick), the player with its motor, interactor,
// inventory and hands, and the interaction panels.
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Test fixture for the shared player scene. Its expression-bodied properties read through
/// controller, so they work only after the constructor's build has assigned it.
/// </summary>
class PlayerScene
{
    /// <summary>
    /// controller, ground, hand and head are assigned inside the Host.Build lambda. They stay null
    /// until that build runs.
    /// </summary>
    public PlayerController controller;
    public GameObject ground;
    public Transform hand, head;

    /// <summary>
    /// These properties resolve on each read through PlayerController's and Interactor's own
    /// members. Nothing here stores its own copy.
    /// </summary>
    public CharacterMotor motor => controller.motor;
    public Interactor interactor => controller.interactor;
    public Inventory inventory => interactor.inventory;
    public Transform player => controller.transform;

    // Sets a serialized field, private ones too, as the inspector does.
    public static void Set(object target, string field, object value) { Inspector.Set(target, field, value); }

    /// <summary>
    /// Adds the component, then applies each (field, value) pair in order through Set, so a
    /// repeated field name ends with the later value. For example, Add&lt;Interactor&gt;(go,
    /// ("m_animator", animator)) returns an Interactor whose m_animator is that animator.
    /// </summary>
    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Set(c, field, value);
        return c;
    }

    // Builds the scene; extra runs inside the same build, so its objects wake with the scene's.
    public PlayerScene(Action<PlayerScene> extra = null)
    {
        Host.Build(() =>
        {
            // The camera sits 20 units above the origin, turned 90 degrees about x to look
            // straight down. Its MainCamera tag makes it Camera.main, which ClickGround projects
            // through.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 20, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);

            // Layer 8 matches the (1 << 8) walkLayer mask given to the controller below. The box
            // is 0.1 thick and centred at y = -0.05, so its top face lies at y = 0.
            ground = new GameObject("Ground") { layer = 8 };
            ground.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);
            ground.transform.position = new Vector3(0, -0.05f, 0);

            var go = new GameObject("Player") { tag = "Player" };
            go.AddComponent<Rigidbody>().isKinematic = true;
            // A unit box centred at 0.5 has its bottom at the player's origin, level with the
            // ground's top face.
            go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            // Hand and head are placed relative to the player, then registered as the animator's
            // RightHand and Head bone transforms.
            hand = new GameObject("Hand").transform;
            hand.SetParent(go.transform, false);
            hand.localPosition = new Vector3(0.5f, 1, 0);
            head = new GameObject("Head").transform;
            head.SetParent(go.transform, false);
            head.localPosition = new Vector3(0, 2, 0);
            // The child tagged PlayerTrigger carries a trigger sphere of radius 2 around the
            // player's origin.
            var near = new GameObject("Near") { tag = "PlayerTrigger" };
            near.transform.SetParent(go.transform, false);
            var reach = near.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 2;

            var animator = go.AddComponent<Animator>();
            animator.AddState("Idle", 1, "Locomotion");
            animator.SetBoneTransform(HumanBodyBones.RightHand, hand);
            animator.SetBoneTransform(HumanBodyBones.Head, head);
            var agent = go.AddComponent<NavMeshAgent>();
            // Components are added in dependency order. Each later Add passes earlier instances
            // into serialized fields: motor before interactor, and all of them before the
            // controller.
            var motor = Add<CharacterMotor>(go, ("m_animator", animator), ("m_agent", agent));
            var inventory = go.AddComponent<Inventory>();
            var interactor = Add<Interactor>(go, ("m_animator", animator), ("m_inventory", inventory), ("m_motor", motor));
            Add<ItemHandler>(go, ("inventory", inventory), ("animator", animator));
            controller = Add<PlayerController>(go, ("m_motor", motor), ("m_interactor", interactor), ("m_inventory", inventory),
                ("walkLayer", (LayerMask)(1 << 8)), ("m_dropItemAction", new Item.Action()));
            // This closes the loop from the interactor back to the controller, which exists only
            // once the line above has run.
            interactor.controller = controller;
            go.AddComponent<GetNearInteractables>();

            // An EventTrigger entry on the ground whose listener is OnGroundClick, so clicks on
            // the ground reach the controller.
            var click = ground.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry();
            entry.callback.AddListener(controller.OnGroundClick);
            click.triggers.Add(entry);

            // The button template is built from an Image with Label (Text) and Icon (Image)
            // children. InteractionButton receives the Button, label and icon, and
            // InteractionPanels receives that button as its template.
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var template = new GameObject("Interaction Button");
            template.transform.SetParent(canvas.transform, false);
            template.AddComponent<Image>();
            var label = new GameObject("Label").AddComponent<Text>();
            label.transform.SetParent(template.transform, false);
            var icon = new GameObject("Icon").AddComponent<Image>();
            icon.transform.SetParent(template.transform, false);
            var button = Add<InteractionButton>(template, ("m_button", template.AddComponent<Button>()), ("m_label", label), ("m_icon", icon));
            Add<InteractionPanels>(canvas, ("m_buttonTemplate", button));

            // extra runs last in the build, after this fixture's fields are set, so it can use
            // controller, hand, head or ground.
            extra?.Invoke(this);
        });
        Host.Step();
    }

    // A click on the ground where the point shows on screen.
    public void ClickGround(Vector3 point)
    {
        // Projects the world point through Camera.main into screen coordinates and sets the mouse
        // there before clicking the ground object.
        Host.SetMousePosition(Camera.main.WorldToScreenPoint(point));
        Host.Click(ground);
    }

    /// <summary>
    /// Clicks, steps once, then runs until motor.atDestination is true or maxSeconds (10 by
    /// default) have passed.
    /// </summary>
    public void WalkTo(Vector3 point, float maxSeconds = 10)
    {
        ClickGround(point);
        Host.Step();
        Host.RunUntil(() => motor.atDestination, maxSeconds);
    }

    // An interactable whose actions (a ConditionCollection with its ReactionCollection, on a child) are
    // named by these language indices; its trigger box stands on the ground.
    public static Interactable MakeInteractable(string name, Vector3 position, params uint[] actions)
    {
        // The trigger box is a unit cube centred 0.5 up, so its bottom rests on the object's
        // position.
        var go = new GameObject(name);
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 0.5f, 0);
        var interactable = go.AddComponent<Interactable>();
        // Creates one child per action index, in the order given, so conditionCollections[i]
        // belongs to actions[i]. Each child holds both its ConditionCollection and the linked
        // ReactionCollection; no indices give an empty array.
        interactable.conditionCollections = actions.Select(a =>
        {
            var child = new GameObject("Action " + a);
            child.transform.SetParent(go.transform, false);
            var collection = child.AddComponent<ConditionCollection>();
            collection.actionNameIndex = a;
            collection.reactionCollection = child.AddComponent<ReactionCollection>();
            return collection;
        }).ToArray();
        return interactable;
    }

    // Adds a condition or a reaction to an action, after the ones it has.
    public static T On<T>(Interactable interactable, int action) where T : CollectionItem
    {
        // action indexes conditionCollections; it is not a language index. The component goes on
        // that collection's child. A Condition is appended to the collection's items, and anything
        // else is appended as a Reaction to its reactionCollection, keeping earlier items first.
        ConditionCollection collection = interactable.conditionCollections[action];
        T item = collection.gameObject.AddComponent<T>();
        if (item is Condition condition) collection.items = collection.items.Append(condition).ToArray();
        else collection.reactionCollection.items = collection.reactionCollection.items.Append(item as Reaction).ToArray();
        return item;
    }

    /// <summary>
    /// Keeps only the visible buttons that carry an InteractionButton. PanelLabels reads each one's
    /// first child Text, in the same order.
    /// </summary>
    public static Button[] PanelButtons() { return Host.VisibleButtons().Where(b => b.GetComponent<InteractionButton>() != null).ToArray(); }
    public static string[] PanelLabels() { return PanelButtons().Select(b => b.GetComponentInChildren<Text>().text).ToArray(); }
}
