/*
 * Tests animation helpers: the AnimationEvents messages that walk the player and drive other
 * objects, the state behaviours that equip props and randomise parameters or start times,
 * SkeletonAim, and small helpers that shake, tilt, spawn and reparent. Rig builds an Animator with
 * the given states and a Hand child registered as the right-hand bone. Behaviours are attached to
 * named states, one Step lets components start, and then Play or SendMessage drives them. Each
 * test ends by asserting that Host.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class AnimationHelpersTests
{
    readonly List<string> m_events = new List<string>();

    public AnimationHelpersTests() { Host.Reset(); }

    [Fact]
    public void AnimationEventsWalkThePlayerSetTriggersPlayClipsAndReachReceivers()
    {
        GameObject rig = null;
        CharacterMotor player = Host.Build(() =>
        {
            // The walk target, found by its name and 4 units along z from the player.
            new GameObject("Spot").transform.position = new Vector3(0, 0, 4);
            new GameObject("Door").AddComponent<Animator>();
            var curtain = new GameObject("Curtain").AddComponent<Animation>();
            curtain.AddClip(new AnimationClip("Open", 1f), "Open");
            curtain.playAutomatically = false;
            rig = new GameObject("Rig");
            rig.AddComponent<AnimationEvents>();
            rig.AddComponent<AnimationEventReceiver>().Set("m_eventName", "Boom").Set("m_onEvent", m_events.Logging("boom"));
            return Actors.Player(Vector3.zero).GetComponent<CharacterMotor>();
        });
        Host.Step();
        var agent = player.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // While the player walks, the agent speed is 2. Covering 4 units at 2 per second takes 2
        // seconds, which fits inside the 3-second run, after which the speed is back at 5.
        rig.SendMessage("PlayerWalkTo", "Spot");
        Assert.Equal(2f, agent.speed);
        Host.Run(3f);
        Assert.Equal(new Vector3(0, 0, 4), player.transform.position);
        Assert.Equal(5f, agent.speed);

        // The argument is the object's name, a slash, then the trigger or clip name.
        rig.SendMessage("SetAnimatorTrigger", "Door/Open");
        rig.SendMessage("PlayAnimation", "Curtain/Open");
        // Only a ReceiveEvent naming the receiver's m_eventName reaches m_onEvent, so "Other" logs
        // nothing.
        rig.SendMessage("ReceiveEvent", "Other");
        rig.SendMessage("ReceiveEvent", "Boom");
        Assert.True(GameObject.Find("Door").GetComponent<Animator>().GetBool("Open"));
        Assert.True(GameObject.Find("Curtain").GetComponent<Animation>().isPlaying);
        Assert.Equal(new[] { "boom" }, m_events);
        Assert.Empty(Host.Errors);
    }

    static Animator Rig(params string[] states)
    {
        return Host.Build(() =>
        {
            Animator animator = new GameObject("Character").AddComponent<Animator>();
            foreach (string state in states) animator.AddState(state, 1f);
            var hand = new GameObject("Hand").transform;
            hand.SetParent(animator.transform);
            animator.SetBoneTransform(HumanBodyBones.RightHand, hand);
            return animator;
        });
    }

    [Fact]
    public void EquipPropPutsPropsOnTheBoneAfterItsDelayAndReusesPutAwayOnes()
    {
        GameObject torch = Host.Prefab("Torch", g => { });
        GameObject pipe = Host.Prefab("Pipe", g => { });
        Animator animator = Rig("Idle", "Torch", "Pipe", "Empty");
        // Torch waits 0.5 seconds and sits one unit up from the hand. Pipe has no delay. The
        // EquipProp on Empty has no prefab at all.
        animator.AddBehaviour(new EquipProp { propPrefab = torch, boneParent = HumanBodyBones.RightHand, positionOffset = Vector3.up, delay = 0.5f }, "Torch");
        animator.AddBehaviour(new EquipProp { propPrefab = pipe, boneParent = HumanBodyBones.RightHand }, "Pipe");
        animator.AddBehaviour(new EquipProp(), "Empty");
        Transform hand = animator.GetBoneTransform(HumanBodyBones.RightHand);
        Host.Step();

        animator.Play("Torch");
        // At 0.3 seconds the delay has not run out; by 0.6 seconds the prop is the hand's only
        // child, named as its prefab.
        Host.Run(0.3f);
        Assert.Equal(0, hand.childCount);
        Host.Run(0.3f);
        Transform held = hand.GetChild(0);
        Assert.Equal("Torch", held.name);
        Assert.Equal(Vector3.up, held.localPosition);

        animator.Play("Pipe");
        Host.Step();
        Assert.False(held.gameObject.activeSelf);
        animator.Play("Empty");
        Host.Step();
        Assert.All(hand.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
        // Returning to Torch reactivates the same torch instead of making another. The hand
        // therefore holds two children, and the PropsManager on the animator's object lists one
        // active prop.
        animator.Play("Torch");
        Host.Run(0.6f);
        Assert.True(held.gameObject.activeSelf);
        Assert.Equal(2, hand.childCount);
        Assert.Single(animator.GetComponent<PropsManager>().activesProps);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RandomStateBehavioursSetParametersAndStartTimes()
    {
        Animator animator = Rig("Idle", "Fidget", "Walk", "Pick", "Loop");
        animator.AddBehaviour(new CallParameterRandom
        {
            timeRandom = new Vector2(1, 2),
            parameters = new List<CallParameterRandom.Parameter>
            {
                new CallParameterRandom.Parameter { name = "Scratch" },
                new CallParameterRandom.Parameter { name = "Yawn", parameterType = AnimatorControllerParameterType.Bool, boolValue = true },
            },
        }, "Fidget");
        animator.AddBehaviour(new OffsetCycleOnStart(), "Walk");
        animator.AddBehaviour(new RandomiseIntParameter { min = 1, max = 3, paraName = "Item" }, "Pick");
        animator.AddBehaviour(new RandomizeStateStart(), "Loop");
        animator.AddBehaviour(new DebugStateMachine { message = "entered" });
        Host.Step();

        // CallParameterRandom waits a random 1 to 2 seconds. Nothing is set at 0.9 seconds, and by
        // 2.1 seconds exactly one of the two parameters is set, as the XOR checks.
        animator.Play("Fidget");
        Host.Run(0.9f);
        Assert.False(animator.GetBool("Scratch") || animator.GetBool("Yawn"));
        Host.Run(1.2f);
        Assert.True(animator.GetBool("Scratch") ^ animator.GetBool("Yawn"));

        // OffsetCycleOnStart sets CycleOffset and Speed as soon as Walk is played, with no Step in
        // between.
        animator.Play("Walk");
        Assert.InRange(animator.GetFloat("CycleOffset"), 0f, 1f);
        Assert.InRange(animator.GetFloat("Speed"), 0.6f, 1.4f);

        var items = new HashSet<int>();
        // Even values of i play Pick, 15 times in all, and reads after Idle repeat the last value.
        // Seeing exactly 1, 2 and 3 shows that max is included.
        for (int i = 0; i < 30; i++)
        {
            animator.Play(i % 2 == 0 ? "Pick" : "Idle");
            items.Add(animator.GetInteger("Item"));
        }
        Assert.Equal(new[] { 1, 2, 3 }, items.OrderBy(n => n));

        animator.Play("Loop");
        AnimatorStateInfo loop = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(loop.IsName("Loop"));
        // A normalizedTime above zero straight after Play shows that RandomizeStateStart moved the
        // start into the loop.
        Assert.InRange(loop.normalizedTime, 0.001f, 1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkeletonAimTurnsTheHeadTowardItsTargetOnceActivated()
    {
        Animator animator = Rig("Idle");
        var head = new GameObject("Head").transform;
        head.position = new Vector3(0, 1.7f, 0);
        animator.SetBoneTransform(HumanBodyBones.Head, head);
        SkeletonAim aim = animator.gameObject.AddComponent<SkeletonAim>();
        aim.target = new GameObject("Target").transform;
        aim.target.position = new Vector3(0, 1.7f, 5);
        // With the 90-degree y offset, the target's direction from the head, (0, 0, 5), turns to
        // (5, 0, 0), so the look position is (5, 1.7, 0).
        aim.rotationOffset = new Vector3(0, 90, 0);
        Host.Run(0.5f);
        Assert.True(Vector3.Distance(new Vector3(5, 1.7f, 0), animator.lookAtPosition) < 1e-4f);
        // The weight stays 0 until Toggle, then climbs to between 0.5 and 0.8 over a second rather
        // than jumping.
        Assert.Equal(0f, animator.lookAtWeight);

        aim.Toggle();
        Host.Run(1f);
        Assert.InRange(animator.lookAtWeight, 0.5f, 0.8f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SmallHelpersShakeTiltSpawnAndReparent()
    {
        // The prefab's local position of (3, 3, 3) is not kept: the spawned coins end at local
        // zero.
        GameObject coin = Host.Prefab("Coin", g => g.transform.localPosition = new Vector3(3, 3, 3));
        Transform shaken = null, paper = null, purse = null, pocket = null;
        Host.Build(() =>
        {
            var shake = new GameObject("Shaker").AddComponent<Shake>();
            shake.transformParent = shake.transform;
            shake.transform.position = new Vector3(10, 0, 0);
            shaken = shake.transformToShake = new GameObject("Leaf").transform;
            shake.shakeAmount = 0.5f;
            paper = new GameObject("Paper").AddComponent<VoyagePaperInclinator>().transform;
            var spawner = new GameObject("Purse").AddComponent<InstantiateObject>();
            spawner.prefab = coin;
            spawner.instances = 3;
            purse = spawner.transform;
            pocket = new GameObject("Pocket").transform;
            new GameObject("Key").AddComponent<SetParentOnAwake>().parent = pocket;
        });
        Vector3 before = shaken.position;
        Host.Step();
        // One step moves the leaf to within shakeAmount of the Shaker at (10, 0, 0).
        Assert.NotEqual(before, shaken.position);
        Assert.InRange(Vector3.Distance(shaken.position, new Vector3(10, 0, 0)), 0f, 0.5f);

        // Moving up, and then along its own forward, both leave the paper's up pointing along
        // world x.
        for (int i = 0; i < 5; i++) { paper.position += new Vector3(0, 0.1f, 0); Host.Step(); }
        Assert.True(Vector3.Distance(Vector3.right, paper.up) < 1e-4f);
        for (int i = 0; i < 5; i++) { paper.position += paper.forward * 0.1f; Host.Step(); }
        Assert.True(Vector3.Distance(Vector3.right, paper.up) < 1e-4f);

        // InstantiateObject leaves its three instances as inactive children of its own object.
        Assert.Equal(3, purse.childCount);
        Assert.All(purse.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
        Assert.All(purse.Cast<Transform>(), c => Assert.Equal(Vector3.zero, c.localPosition));
        Assert.Equal("Key", pocket.GetChild(0).name);
        Assert.Empty(Host.Errors);
    }
}
