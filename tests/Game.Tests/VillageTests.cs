/*
 * Plays out the village encounter and the stone-throwing behaviours in a built scene. Each test
 * starts from a persistent scene and a player whose animator has a right-hand bone at a known
 * offset, so throws start from that hand. Encounter wires every encounter event through m_events
 * with a name, and the tests check each ending by the order of those names together with the state
 * of the player, villagers, child, stone and UI. Other tests cover villagers throwing stones from
 * a pool that come back once still, and the player throwing at the nearest child.
 */
using System.Collections.Generic;
using System.Linq;
using Helper.Utilities;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class VillageTests
{
    /// <summary>
    /// Each encounter event is wired through Logging with a name, and the tests compare this list
    /// with the names in the order expected.
    /// </summary>
    readonly List<string> m_events = new List<string>();
    readonly CharacterMotor m_player;
    readonly Transform m_hand;

    public VillageTests()
    {
        Host.Reset();
        // The persistent scene and the player are built together; the player stands at (0, 0, -6).
        m_player = Host.Build(() =>
        {
            PersistentScene.Build();
            return Actors.Player(new Vector3(0, 0, -6)).GetComponent<CharacterMotor>();
        });
        m_hand = new GameObject("RightHand").transform;
        m_hand.SetParent(m_player.transform, false);
        m_hand.localPosition = new Vector3(0.3f, 1.2f, 0);
        // The hand is 0.3 to the side of the player and 1.2 up, and is registered as the
        // right-hand bone so that anything asking the animator for that bone gets this transform.
        m_player.m_animator.SetBoneTransform(HumanBodyBones.RightHand, m_hand);
    }

    static GameObject Stone(string name)
    {
        return Host.Prefab(name, g =>
        {
            g.transform.localScale = Vector3.one * 0.2f;
            g.AddComponent<SphereCollider>();
            g.AddComponent<Rigidbody>();
            // A small physical stone that sets the "Hit" trigger on what it strikes; the attack
            // test reads that flag on the child's animator.
            g.AddComponent<SetTriggerOnCollision>().triggerHash = Animator.StringToHash("Hit");
        });
    }

    VillageEncounter Encounter()
    {
        GameObject villager = Host.Prefab("Villager", g => Actors.Walker(g));
        GameObject child = Host.Prefab("Child", g => Actors.Walker(g));
        GameObject stone = Stone("Stone");
        return Host.Build(() =>
        {
            var encounter = new GameObject("Encounter").AddComponent<VillageEncounter>();
            // Three villagers spawn 15 metres ahead on z from a single prefab, alongside one child
            // prefab and one stone prefab.
            encounter.numberOfVillagers = 3;
            encounter.player = m_player;
            encounter.villagersPrefabs = new[] { villager };
            encounter.childPrefab = child;
            encounter.stonePrefab = stone;
            encounter.villagersSpawnPoint = new GameObject("Spawn").transform;
            encounter.villagersSpawnPoint.position = new Vector3(0, 0, 15);
            encounter.interactableRoarAttack = new GameObject("Choice").AddComponent<Interactable>();
            // The roar-or-attack choice starts hidden; the first test expects it to show at the
            // choice and hide again at the end.
            encounter.interactableRoarAttack.gameObject.SetActive(false);
            // The roar clip lasts 2 s, so it is still playing when it is checked 1.5 s after the
            // roar.
            encounter.roarSound = new AudioClip("Roar", 2f);
            encounter.roarGroup = AudioManager.SFX;
            encounter.OnStart = m_events.Logging("start");
            encounter.OnPlayerArrived = m_events.Logging("arrived");
            encounter.OnVillagersArrived = m_events.Logging("villagers");
            encounter.OnChoiceAppear = m_events.Logging("choice");
            encounter.OnAttack = m_events.Logging("attack");
            encounter.OnRoar = m_events.Logging("roar");
            return encounter;
        });
    }

    CharacterMotor[] Villagers(VillageEncounter encounter)
    {
        // Inactive objects are included, since villagers that have left are deactivated and the
        // tests still need to find them to check that.
        return encounter.GetComponentsInChildren<CharacterMotor>(true).Where(m => m.name.StartsWith("Villager")).ToArray();
    }

    // Runs until the encounter enters the step, and the frame that runs its entry handler.
    static void RunTo(VillageEncounter encounter, VillageEncounter.EncounterStep step)
    {
        Host.RunUntil(() => encounter.step == step, 30f);
        Host.Step();
    }

    static void RunToChoice(VillageEncounter encounter)
    {
        Host.Step();
        encounter.Launch();
        RunTo(encounter, VillageEncounter.EncounterStep.WaitInteractor);
    }

    [Fact]
    public void LaunchGathersTheVillagersAndTheRoarSendsThemHome()
    {
        VillageEncounter encounter = Encounter();
        RunToChoice(encounter);
        // At the choice the player is frozen and kneeling, the cinematic bars are shown and the
        // choice is visible.
        Assert.False(PlayerController.currentPlayer.canMove);
        Assert.True(CinematicBars.cinematicBars.isVisible);
        Assert.True(encounter.interactableRoarAttack.gameObject.activeSelf);
        // Every villager has gathered within 4 to 6 metres of the encounter.
        Assert.All(Villagers(encounter), v => Assert.InRange(Vector3.Distance(v.transform.position, encounter.transform.position), 4f, 6f));
        Assert.True(m_player.m_animator.GetBool("Kneel"));

        // Calls the roar handler directly, the same as picking the roar at the choice.
        encounter.OnRoarMethod();
        Host.Run(1.5f);
        Assert.Equal(new[] { "Roar" }, PersistentScene.Playing());
        RunTo(encounter, VillageEncounter.EncounterStep.Ended);
        Assert.All(Villagers(encounter), v => Assert.False(v.gameObject.activeSelf));
        Assert.False(encounter.interactableRoarAttack.gameObject.activeSelf);
        Assert.True(PlayerController.currentPlayer.canMove);
        Assert.False(CinematicBars.cinematicBars.isVisible);
        // "attack" is missing from the list, so only the chosen branch fired its event.
        Assert.Equal(new[] { "start", "arrived", "villagers", "choice", "roar" }, m_events);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AttackThrowsTheStoneFromTheHandAtTheChildWhoStaysWhileVillagersFlee()
    {
        VillageEncounter encounter = Encounter();
        RunToChoice(encounter);
        CharacterMotor child = encounter.GetComponentsInChildren<CharacterMotor>().Single(m => m.name.StartsWith("Child"));
        // The child's place is kept to show later that it never moves, unlike the villagers.
        Vector3 childPlace = child.transform.position;
        Rigidbody stone = encounter.GetComponentInChildren<Rigidbody>(true);

        encounter.OnAttackMethod();
        Assert.True(m_player.m_animator.GetBool("Throw"));
        // The stone must still be hidden at 3.9 s and out by 4.1 s, which puts the release in that
        // window.
        Host.Run(3.9f);
        Assert.False(stone.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.True(stone.gameObject.activeSelf);
        // Only the horizontal part of the velocity is compared, and it must point within 1° of the
        // direction from the player to the child.
        Assert.True(Vector3.Angle(new Vector3(stone.velocity.x, 0, stone.velocity.z), child.transform.position - m_player.transform.position) < 1f);
        Host.Run(0.5f);
        // Half a second later the stone has hit the child, which sets both the "Stoned" flag and
        // the "Hit" flag from the stone's collision.
        Assert.True(child.m_animator.GetBool("Stoned"));
        Assert.True(child.m_animator.GetBool("Hit"));

        RunTo(encounter, VillageEncounter.EncounterStep.Ended);
        Assert.All(Villagers(encounter), v => Assert.False(v.gameObject.activeSelf));
        Assert.True(child.gameObject.activeSelf);
        Assert.Equal(childPlace, child.transform.position);
        Assert.Equal(new[] { "start", "arrived", "villagers", "choice", "attack" }, m_events);
        Assert.Empty(Host.Errors);
    }

    T Thrower<T>(GameObject go, Transform target) where T : ThrowStonesBehavior
    {
        // The animator already on the object is reused when there is one, so the player's animator
        // is shared, and a new one is added otherwise.
        T thrower = go.AddComponent<T>().Set("m_animator", go.GetComponent<Animator>() ?? go.AddComponent<Animator>());
        thrower.target = target;
        // A plain villager object has no "RightHand" child, so its own transform serves as the
        // hand.
        thrower.throwingHand = go.transform.Find("RightHand") ?? go.transform;
        thrower.audioClips = new[] { new AudioClip("Whoosh", 0.5f) };
        // One 0.5 s "Whoosh" clip and unit strength are used, so a throw can be recognised by that
        // clip playing.
        thrower.strength = 1f;
        return thrower;
    }

    [Fact]
    public void VillagersThrowPooledStonesThatGoBackToThePoolOnceStill()
    {
        GameObject stonePrefab = Stone("Stone");
        // Drag of 2 brings a thrown stone to rest on the ground, which MotionlessDestroy then
        // detects to send it back to the pool.
        stonePrefab.GetComponent<Rigidbody>().drag = 2f;
        stonePrefab.AddComponent<MotionlessDestroy>().useObjectPooler = true;
        ObjectsPooler pooler = null;
        GameObject villager = Host.Build(() =>
        {
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.size = new Vector3(100, 1, 100);
            ground.transform.position = new Vector3(0, -0.5f, 0);
            pooler = new GameObject("Pooler").AddComponent<ObjectsPooler>()
                .Set("m_pools", new[] { new ObjectsPooler.Pool { prefab = stonePrefab, instances = 2 } });
            Assert.Same(pooler, ObjectsPooler.instance); // asked for before the pooler's own Awake
            var go = new GameObject("Villager");
            go.transform.position = new Vector3(0, 0, 6);
            Thrower<ThrowStonesBehavior>(go, m_player.transform);
            return go;
        });
        // Both pooled stones are made up front and kept under the pooler.
        Assert.Equal(2, pooler.transform.childCount);

        // The villager at z = 6 aims at the player at z = -6, so the stone leaves the pool with no
        // parent and moves toward -z.
        villager.SendMessage("Throw");
        Host.Step();
        Rigidbody stone = Object.FindObjectsOfType<Rigidbody>().Single(r => r.name.StartsWith("Stone"));
        Assert.Null(stone.transform.parent);
        Assert.True(stone.velocity.z < 0f);
        Assert.Equal(new[] { "Whoosh" }, PersistentScene.Playing());
        // Still active at 3 s, and back under the pooler and inactive by 8 s.
        Host.Run(3f);
        Assert.True(stone.gameObject.activeSelf);
        Host.Run(5f);
        Assert.False(stone.gameObject.activeSelf);
        Assert.Same(pooler.transform, stone.transform.parent);

        // Three throws in a row leave one stone under the pooler and three MotionlessDestroy
        // components in the scene.
        for (int i = 0; i < 3; i++) villager.SendMessage("Throw");
        Assert.Equal(1, pooler.transform.childCount);
        Assert.Equal(3, Object.FindObjectsOfType<MotionlessDestroy>().Length);

        // Taken from the pool again, a still stone waits its full time once more.
        Host.Run(8f);
        // After the stones settle, asking the pool for a stone returns this same object.
        Assert.Same(stone.gameObject, pooler.Instantiate("Stone"));
        Host.Run(1f);
        Assert.True(stone.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePlayerThrowsAtTheNearestChildASecondAfterTheThrowAnimation()
    {
        PlayerThrowStone thrower = null;
        Transform[] children = Host.Build(() =>
        {
            // A pool of one stone, enough for the single throw.
            new GameObject("Pooler").AddComponent<ObjectsPooler>().Set("m_pools", new[] { new ObjectsPooler.Pool { prefab = Stone("Stone"), instances = 1 } });
            thrower = Thrower<PlayerThrowStone>(m_player.gameObject, null);
            thrower.adults = new Transform[0];
            // The player is at (0, 0, -6), so the kids are 8 and 3 metres away and the one at x =
            // -3 is the nearest.
            return new[] { new Vector3(8, 0, -6), new Vector3(-3, 0, -6) }.Select(p =>
            {
                var t = new GameObject("Kid").transform;
                t.position = p;
                return t;
            }).ToArray();
        });
        // Children are assigned after Build and before the throw is asked for.
        thrower.children = children;
        thrower.ThrowToNearestChild();
        Assert.True(m_player.m_animator.GetBool("Throw"));
        // Right after the call only the animation flag is set: no clip plays and no target is
        // chosen yet.
        Assert.Empty(PersistentScene.Playing());
        Host.Run(1.1f);
        Assert.Same(children[1], thrower.target);
        Rigidbody stone = Object.FindObjectOfType<Rigidbody>();
        // After 1.1 s the stone has been thrown at the nearer kid, toward -x.
        Assert.True(stone.velocity.x < 0f);
    }
}
