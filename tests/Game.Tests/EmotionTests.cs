/*
 * Checks how EmotionCollection and StateCollection values drive the EmotionEvent components.
 * FearEvents builds a Fear emotion at a start value and an EmotionEventCollection keyed on its
 * hash. Item adds an event component to that collection's GameObject and appends it to items, so
 * items keep the order of the calls. Tests change the value through FSM actions or SetFear, step
 * frames, then read the targets. Threshold events act when the value crosses their threshold,
 * progressive events interpolate between startAt and endAt, and GlobalColor mixes the colours of
 * several events by weight.
 */
using System.Linq;
using System.Reflection;
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J11: emotions and states move over time and every EmotionEvent follows them.
public class EmotionTests
{
    /// <summary>
    /// The Fear hash is shared by the emotion, its event collection and the FSM actions.
    /// </summary>
    static readonly int Fear = Animator.StringToHash("Fear");

    public EmotionTests() { Host.Reset(); }

    static T Item<T>(EmotionEventCollection events, System.Action<T> set = null) where T : EmotionEvent
    {
        var item = events.gameObject.AddComponent<T>();
        set?.Invoke(item);
        // Append builds a new array, so every event is added at the end of items in the order of
        // the calls.
        events.items = events.items.Append(item).ToArray();
        return item;
    }

    /// <summary>
    /// Inspector.Set writes the named field, private ones included.
    /// </summary>
    static void SetField(object target, string name, object value) { Inspector.Set(target, name, value); }

    // An emotion collection holding Fear at the given value, and an event collection listening to it.
    static EmotionEventCollection FearEvents(float start)
    {
        var emotions = new GameObject("Emotions").AddComponent<EmotionCollection>();
        emotions.states = new[] { new ProgressiveState("Fear") };
        emotions.states[0].value = start;
        var events = new GameObject("Fear events").AddComponent<EmotionEventCollection>();
        // Only the hash is set on the event collection; it is never handed the emotion collection.
        events.hash = Fear;
        return events;
    }

    static void SetFear(float value) { EmotionCollection.instance.SetStateValue(Fear, value); }

    [Fact]
    public void FsmActionsMoveAnEmotionAndItsEventsFollow()
    {
        int lineHash = 1234;
        Host.RegisterResource("Text/EmotionTest/EmotionTest_0", new TextAsset("{\"lines\":[{\"m_hash\":1234,\"m_text\":\"I am scared\"}]}"));
        TextManager.LoadFile("EmotionTest");

        GameObject lamp = null;
        SpriteRenderer sprite = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            EmotionEventCollection events = FearEvents(0);
            var textUI = new GameObject("TextUI").AddComponent<TextUI>();
            SetField(textUI, "m_text", textUI.gameObject.AddComponent<Text>());

            lamp = new GameObject("Lamp");
            sprite = new GameObject("Face").AddComponent<SpriteRenderer>();
            var global = sprite.gameObject.AddComponent<GlobalColor>();
            global.mode = GlobalColor.Mode.Sprite;
            global.spriteRenderer = sprite;

            Item<HideEmotionEvent>(events).obj = lamp;
            Item<TextEmotionEvent>(events).hashes = new[] { lineHash };
            Item<GlobalColorEmotionEvent>(events, e => { e.globalColor = global; e.targetColor = Color.red; });

            fsm = new GameObject("Director").AddComponent<PlayMakerFSM>();
            // Set puts Fear at 30, FINISHED leads to Rise, which adds 40 over one second, and Done
            // then leads to Afraid.
            fsm.AddState("Set", new SetEmotionValue { hash = Fear, valueToAdd = 30, operationType = SetEmotionValue.OperationType.Set });
            fsm.AddState("Rise", new LaunchEmotionAnimation { emotion = "Fear", valueToAdd = 40, duration = 1f, finishEvent = FsmEvent.GetFsmEvent("Done") });
            fsm.AddState("Afraid");
            fsm.AddTransition("Set", "FINISHED", "Rise");
            fsm.AddTransition("Rise", "Done", "Afraid");
        });

        Host.Frames(2);
        // Two frames in, the rise has only just begun, so Fear is still between 30 and 32; at that
        // level the lamp is still shown and no text appears.
        Assert.InRange(EmotionCollection.instance.GetStateValue(Fear), 30f, 32f);
        Assert.True(lamp.activeSelf);
        Assert.Equal("", Host.ScreenText());

        Host.RunUntil(() => fsm.ActiveStateName == "Afraid", 3f);
        Host.Step();
        // Once the FSM is in Afraid, Fear is 30 + 40 = 70, the lamp is hidden and the text shows.
        Assert.Equal(70f, EmotionCollection.instance.GetStateValue(Fear), 3);
        Assert.False(lamp.activeSelf);
        Assert.Equal("I am scared", Host.ScreenText());
        // The green of 0.51 sits between white's 1 and red's 0, so the face has moved toward red.
        Assert.Equal(0.51f, sprite.color.g, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThresholdEventsStartFromTheValueAndActOnEachCrossing()
    {
        MonoBehaviour light = null, lightB = null;
        GameObject shadow = null;
        Animator animator = null;
        ParticleSystem particles = null;
        PlayMakerFSM fsm = null;
        int reached = 0, passedUnder = 0;
        Host.Build(() =>
        {
            // Fear starts at 60, above the threshold, which the last step shows to be reached at
            // 50.
            EmotionEventCollection events = FearEvents(60);
            light = new GameObject("Light").AddComponent<FollowObject>();
            lightB = new GameObject("Light B").AddComponent<FollowObject>();
            shadow = new GameObject("Shadow");
            animator = new GameObject("Body").AddComponent<Animator>();
            particles = new GameObject("Sweat").AddComponent<ParticleSystem>();
            fsm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
            fsm.AddState("Calm");
            fsm.AddState("Afraid");
            fsm.AddGlobalTransition("Reach", "Afraid");
            fsm.AddGlobalTransition("PassUnder", "Calm");

            // inverse flips an event: the light is on while calm, and the shadow is shown while
            // afraid, where the lamp in the first test was hidden.
            Item<EnableEmotionEvent>(events, e => { e.monoBehaviour = light; e.inverse = true; });
            Item<EnableMultipleEmotionEvent>(events).monoBehaviours = new[] { lightB };
            Item<HideEmotionEvent>(events, e => { e.obj = shadow; e.inverse = true; });
            Item<FSMEmotionEvent>(events).FSMs = new[] { fsm };
            Item<AnimationEmotionEvent>(events, e => { e.animator = animator; e.booleanHash = Animator.StringToHash("Bend"); });
            Item<AnimatorSpeedEmotionEvent>(events, e => { e.animator = animator; e.speed = 3f; });
            Item<ParticlesEmotionEvent>(events).particleSystem = particles;
            Item<ActionEmotionEvent>(events, e =>
            {
                // With initAtStart off, this event does not act at start, so reached stays 0 even
                // though Fear begins at 60.
                e.initAtStart = false;
                e.OnReachThresholdAction = new UnityEngine.Events.UnityEvent();
                e.OnReachThresholdAction.AddListener(() => reached++);
                e.OnPassUnderAction = new UnityEngine.Events.UnityEvent();
                e.OnPassUnderAction.AddListener(() => passedUnder++);
            });
        });
        Host.Step();

        // Every target must match the given state: afraid means the light is off, Light B is on,
        // the shadow is shown, the FSM is in Afraid, Bend is on, the speed is 3 and the particles
        // play.
        void Expect(bool afraid)
        {
            Assert.Equal(!afraid, light.enabled);
            Assert.Equal(afraid, lightB.enabled);
            Assert.Equal(afraid, shadow.activeSelf);
            Assert.Equal(afraid ? "Afraid" : "Calm", fsm.ActiveStateName);
            Assert.Equal(afraid, animator.GetBool("Bend"));
            Assert.Equal(afraid ? 3f : 1f, animator.speed);
            Assert.Equal(afraid, particles.isPlaying);
        }

        // Above the threshold at start: every event but the one not initialised at start acts.
        Expect(true);
        Assert.Equal(0, reached);

        // Going from 60 to 40 crosses under the threshold once, so passedUnder becomes 1.
        SetFear(40);
        Expect(false);
        Assert.Equal(1, passedUnder);

        // Moving below the threshold again does nothing; reaching it exactly counts as reaching.
        SetFear(30);
        SetFear(50);
        // 40 to 30 stays below and changes nothing, then 30 to 50 reaches the threshold, so each
        // counter ends at 1.
        Assert.Equal(new[] { 1, 1 }, new[] { reached, passedUnder });
        Expect(true);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressiveEventsFollowTheValueBetweenTheirBounds()
    {
        SpriteRenderer sprite = null, faded = null;
        MeshRenderer mesh = null;
        // The skeleton has three slots, 0 to 2, which the bit masks below pick from.
        Spine.Skeleton skeleton = new Spine.Skeleton("head", "arm", "leg");
        Transform body = null;
        UnityEngine.Rendering.PostProcessing.PostProcessVolume volume = null;
        SaturationLevels camera = null;
        Animator animator = null;
        PositionSwapGroup swap = null;
        Host.Build(() =>
        {
            EmotionEventCollection events = FearEvents(0);
            new GameObject("Player") { tag = "Player" };
            camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>().gameObject.AddComponent<SaturationLevels>();
            sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            faded = new GameObject("Faded").AddComponent<SpriteRenderer>();
            mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
            mesh.sharedMaterial = new Material(Shader.Find("Standard")) { color = Color.white };
            var spine = new GameObject("Spine").AddComponent<Spine.Unity.SkeletonRenderer>();
            spine.skeleton = skeleton;
            body = new GameObject("Body").transform;
            volume = new GameObject("Volume").AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
            volume.weight = 0f;
            animator = body.gameObject.AddComponent<Animator>();
            animator.AddLayer("Fear");
            swap = new GameObject("Swap").AddComponent<PositionSwapGroup>();
            swap.objs = new Transform[0];
            swap.from = new Vector2(1, 2);
            swap.to = new Vector2(3, 6);

            Item<SpriteColorEmotionEvent>(events, e => { e.spriteRenderer = sprite; e.to = Color.black; });
            Item<SpriteAlphaEmotionEvent>(events).spriteRenderer = faded;
            Item<ColorEmotionEvent>(events, e => { e.meshRenderer = mesh; e.to = Color.blue; });
            // Mask 0b101 picks slots 0 and 2 for the colour, and 0b010 picks slot 1 for the alpha.
            Item<SkeletonColorEmotionEvent>(events, e => { e.skeletonRenderer = spine; e.slots = 0b101; e.to = Color.red; });
            Item<SkeletonAlphaEmotionEvent>(events, e => { e.skeletonRenderer = spine; e.slots = 0b010; });
            Item<ScaleEmotionEvent>(events, e => { e.target = body; e.to = new Vector3(3, 3, 3); });
            Item<PostProcessVolumeEmotionEvent>(events).postProcessVolume = volume;
            Item<SaturationEmotionEvent>(events).to = 0f;
            // Levels move toward gamma 3, minInput 100, maxInput 255 and maxOutput 55.
            Item<LevelsEmotionEvent>(events).to = new LevelsEmotionEvent.LevelsProperties { gamma = 3f, minInput = 100, maxInput = 255, maxOutput = 55 };
            Item<AnimatorWeightEmotionEvent>(events, e => { e.animator = animator; e.layer = 1; e.weightMinValue = 0.2f; e.weightMaxValue = 0.6f; });
            Item<AnimatorSpeedProgressiveEmotionEvent>(events, e => { e.animator = animator; e.speedRange = new Vector2(1f, 2f); });
            Item<ProgressiveBehaviourEmotionEvent>(events).behaviour = swap;
            // Every event is progressive with bounds 20 and 60, so at Fear 40 each one sits at (40
            // - 20) / (60 - 20) = 0.5 of its range.
            foreach (EmotionEvent item in events.items)
            {
                ((ProgressiveEmotionEvent)item).startAt = 20;
                ((ProgressiveEmotionEvent)item).endAt = 60;
            }
        });
        // At 0, below the lower bound, the sprite stays at its starting white.
        Host.Step();
        Assert.Equal(Color.white, sprite.color);

        // At 0.5, white toward black gives grey 0.5, white toward blue gives (0.5, 0.5, 1), and
        // red on slots 0 and 2 halves their green. Halfway from 1 to 3 gives scale 2 and gamma 2.
        // Halfway from 0 to 100 gives minInput 50, and from 255 to 55 gives maxOutput 155.
        SetFear(40);
        Host.Step();
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), sprite.color);
        Assert.Equal(0.5f, faded.color.a);
        var block = new MaterialPropertyBlock();
        mesh.GetPropertyBlock(block);
        Assert.Equal(new Color(0.5f, 0.5f, 1f, 1f), block.GetColor("_Color"));
        Assert.Equal(new[] { 0.5f, 1f, 0.5f }, new[] { skeleton.Slots.Items[0].G, skeleton.Slots.Items[1].G, skeleton.Slots.Items[2].G });
        Assert.Equal(new[] { 1f, 0.5f, 1f }, new[] { skeleton.Slots.Items[0].A, skeleton.Slots.Items[1].A, skeleton.Slots.Items[2].A });
        Assert.Equal(new Vector3(2, 2, 2), body.localScale);
        Assert.Equal(0.5f, volume.weight);
        Assert.Equal(0.5f, camera.saturation);
        Assert.Equal(new[] { 2f, 50f, 255f, 155f }, new[] { camera.gamma, camera.minInput, camera.maxInput, camera.maxOutput });
        // Weight halfway from 0.2 to 0.6 is 0.4, speed halfway from 1 to 2 is 1.5, and the swap
        // range halfway from (1, 2) to (3, 6) is (2, 4).
        Assert.Equal(0.4f, animator.GetLayerWeight(1), 3);
        Assert.Equal(1.5f, animator.speed);
        Assert.Equal(new Vector2(2, 4), swap.m_currentDeltatTimeRange);

        // Beyond the upper bound the events stay at their end.
        SetFear(90);
        Host.Step();
        Assert.Equal(Color.black, sprite.color);
        Assert.Equal(new Vector3(3, 3, 3), body.localScale);
        Assert.Equal(new Vector2(3, 6), swap.m_currentDeltatTimeRange);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SetStateValueAddsToAStateAndItsEventsFollow()
    {
        int door = Animator.StringToHash("Door");
        GameObject wall = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            // A StateCollection stands in for the emotion collection here, and the event
            // collection is tied to it through collection and hash.
            var states = new GameObject("States").AddComponent<StateCollection>();
            states.states = new[] { new ProgressiveState("Door") };
            var events = new GameObject("Door events").AddComponent<StateEventCollection>();
            events.collection = states;
            events.hash = door;
            wall = new GameObject("Wall");
            var hide = events.gameObject.AddComponent<HideEmotionEvent>();
            hide.obj = wall;
            events.items = new EmotionEvent[] { hide };

            fsm = new GameObject("Door fsm").AddComponent<PlayMakerFSM>();
            fsm.AddState("Closed");
            fsm.AddState("Push", new SetStateValue { collection = states, hash = door, valueToAdd = 30 });
            fsm.AddTransition("Closed", "Push", "Push");
            // FINISHED sends the FSM back to Closed, so a second Push can run the action again.
            fsm.AddTransition("Push", "FINISHED", "Closed");
        });
        Host.Step();
        // Each Push adds 30. The wall is still shown at 30 and hidden at 60, so the hide threshold
        // lies between the two.
        fsm.SendEvent("Push");
        Assert.Equal(30f, Object.FindObjectOfType<StateCollection>().GetStateValue(door));
        Assert.True(wall.activeSelf);

        fsm.SendEvent("Push");
        Assert.Equal(60f, Object.FindObjectOfType<StateCollection>().GetStateValue(door));
        Assert.False(wall.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SetEmotionValueAddsRemovesSetsAndClampsWithinZeroToHundred()
    {
        PlayMakerFSM fsm = null;
        // With everyFrames on, 10 is added on entering the state and again on each frame after.
        SetEmotionValue everyFrame = new SetEmotionValue { hash = Fear, valueToAdd = 10, everyFrames = true };
        Host.Build(() =>
        {
            FearEvents(50);
            fsm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Add", new SetEmotionValue { hash = Fear, valueToAdd = 70 });
            fsm.AddState("Remove", new SetEmotionValue { hash = Fear, valueToAdd = 30, operationType = SetEmotionValue.OperationType.Remove });
            fsm.AddState("Clamp", new SetEmotionValue { hash = Fear, valueToAdd = 5, operationType = SetEmotionValue.OperationType.Set, clamp = true, min = 20, max = 40 });
            fsm.AddState("Unknown", new SetEmotionValue { hash = 42, valueToAdd = 5, operationType = SetEmotionValue.OperationType.Set });
            fsm.AddState("Every frame", everyFrame);
            foreach (string state in new[] { "Add", "Remove", "Clamp", "Unknown", "Every frame" })
                fsm.AddGlobalTransition(state, state);
        });
        Host.Step();
        // Value sends the event, which enters the state through its global transition, and then
        // reads Fear.
        float Value(string state) { fsm.SendEvent(state); return EmotionCollection.instance.GetStateValue(Fear); }

        // 50 + 70 = 120 is clamped to 100, and 100 - 30 gives 70.
        Assert.Equal(100f, Value("Add"));
        Assert.Equal(70f, Value("Remove"));
        // Setting 5 with the clamp between 20 and 40 gives 20.
        Assert.Equal(20f, Value("Clamp"));
        // An unknown hash changes nothing, and reading it returns -1.
        Assert.Equal(20f, Value("Unknown"));
        Assert.Equal(-1f, EmotionCollection.instance.GetStateValue(42));
        // Entering the every-frame state adds 10 to 20, giving 30, and two more frames add 20,
        // giving 50.
        Assert.Equal(30f, Value("Every frame"));
        Host.Frames(2);
        Assert.Equal(50f, EmotionCollection.instance.GetStateValue(Fear));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GlobalColorMixesColourItemsByWeightAndKeepsTheLowestAlpha()
    {
        Image first = null, second = null;
        Spine.Skeleton skeleton = new Spine.Skeleton("head", "arm");
        Host.Build(() =>
        {
            FearEvents(100);
            // Adds Joy at 50 beside the full Fear of 100.
            EmotionCollection.instance.states = new[] { EmotionCollection.instance.states[0], new ProgressiveState("Joy") };
            EmotionCollection.instance.states[1].value = 50;
            var joy = new GameObject("Joy events").AddComponent<EmotionEventCollection>();
            joy.hash = Animator.StringToHash("Joy");
            var fear = Object.FindObjectOfType<EmotionEventCollection>();

            // UIChildren mode colours both child images, while the skeleton GlobalColor with mask
            // 0b10 colours slot 1 only.
            var ui = new GameObject("Panel").AddComponent<GlobalColor>();
            ui.mode = GlobalColor.Mode.UIChildren;
            first = new GameObject("First").AddComponent<Image>();
            second = new GameObject("Second").AddComponent<Image>();
            first.transform.SetParent(ui.transform);
            second.transform.SetParent(ui.transform);
            var spine = new GameObject("Spine").AddComponent<Spine.Unity.SkeletonRenderer>();
            spine.skeleton = skeleton;
            var slots = spine.gameObject.AddComponent<GlobalColor>();
            slots.skeletonRenderer = spine;
            slots.slots = 0b10;

            // Each target gets four events: Fear adds red and alpha 0.2, and Joy adds blue and
            // alpha 0.6.
            foreach (GlobalColor target in new[] { ui, slots })
            {
                Item<GlobalColorEmotionEvent>(fear, e => { e.globalColor = target; e.targetColor = Color.red; });
                Item<GlobalAlphaEmotionEvent>(fear, e => { e.globalColor = target; e.target = 0.2f; });
                Item<GlobalColorEmotionEvent>(joy, e => { e.globalColor = target; e.targetColor = Color.blue; });
                Item<GlobalAlphaEmotionEvent>(joy, e => { e.globalColor = target; e.target = 0.6f; });
            }
        });
        Host.Frames(2);

        // Fear full (red, weight 1) mixes first, then Joy at half (light blue, weight 0.5) onto it, averaged.
        var mixed = new Color(0.875f, 0.125f, 0.25f, 0.2f);
        // Alpha is 0.2, Fear's target and the lower of 0.2 and 0.6, on both images and on slot 1.
        foreach (Color c in new[] { first.color, second.color, new Color(skeleton.Slots.Items[1].R, skeleton.Slots.Items[1].G, skeleton.Slots.Items[1].B, skeleton.Slots.Items[1].A) })
            for (int i = 0; i < 4; i++) Assert.Equal(mixed[i], c[i], 3);
        // Slot 0 is outside the mask, so it stays white and opaque.
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, new[] { skeleton.Slots.Items[0].R, skeleton.Slots.Items[0].G, skeleton.Slots.Items[0].B, skeleton.Slots.Items[0].A });
        Assert.Empty(Host.Errors);
    }
}
