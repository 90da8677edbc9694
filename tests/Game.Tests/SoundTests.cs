/*
 * Checks that sounds started by PlayMaker actions, UI components, scene components and an animator
 * behaviour go through the AudioWorld's AudioManager into the expected mixer group, and then stop,
 * fade or get cleaned up at the expected time. Each test gets a fresh host and world from the
 * constructor. It builds its objects in Host.Build and advances time with Host.Run, Host.Step or
 * Host.Frames, so clip lengths and fade times can be checked against elapsed seconds. Playing
 * reads back which of the manager's sources are sounding in a group.
 */
using System.Collections.Generic;
using System.Linq;
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static AudioWorld;
using AreaEventAction = Frankenstein.PlayMaker.Actions.AreaEvent;

// J15: sounds played and stopped through the AudioManager by FSM actions, UI and scene components.
public class SoundTests
{
    readonly AudioWorld m_world;
    /// <summary>
    /// The clip lengths of 2, 1 and 0.5 seconds set the timings the tests wait on.
    /// </summary>
    readonly AudioClip m_wind = new AudioClip("wind", 2f), m_door = new AudioClip("door", 1f), m_bell = new AudioClip("bell", 0.5f);

    public SoundTests()
    {
        // The world is created after the reset so that it is built into the new host.
        Host.Reset();
        m_world = new AudioWorld();
    }

    AudioClip[] Playing(AudioMixerGroup group)
    {
        // Only sources under the audio manager count, so a 3D source placed on another object
        // never shows up here.
        return m_world.audio.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && s.outputAudioMixerGroup == group).Select(s => s.clip).ToArray();
    }

    [Fact]
    public void FsmSoundsPlayThroughTheAudioManagerAndGlobalOnesFadeBeforeTheNextScene()
    {
        Transform fire = null;
        PlayMakerFSM fsm = Host.Build(() =>
        {
            fire = new GameObject("Fire").transform;
            return Fsm(("Play", new FsmStateAction[]
            {
                new PlaySound { clips = new[] { m_wind }, outputGroup = m_world.ambiant, loop = true, volume = 0.5f },
                new PlaySound { clips = new[] { m_wind }, outputGroup = m_world.ambiant, loop = true, is3D = true, soundPosition = fire },
                new PlaySound { clips = new[] { m_door }, outputGroup = m_world.sfx, waitForEndOfSound = true },
            }), ("Played", null));
        });
        Host.Step();
        AudioSource wind = m_world.audio.GetSource(m_wind), local = fire.GetComponent<AudioSource>();
        Assert.True(wind.isPlaying && local.isPlaying);
        Assert.Equal(0.5f, wind.volume);
        Assert.Equal(1f, local.spatialBlend);
        Assert.Equal(new[] { m_door }, Playing(m_world.sfx));

        // waitForEndOfSound keeps the state on Play until the 1 s door clip ends: still Play at
        // 0.9 s, Played by 1.1 s.
        Host.Run(0.9f);
        Assert.Equal("Play", fsm.ActiveStateName);
        Host.Run(0.2f);
        Assert.Equal("Played", fsm.ActiveStateName);

        m_world.scenes.FadeAndLoadScene("Level", 1f, Color.black, false, false);
        Host.Run(0.5f);
        // Halfway through the 1 s scene fade, the wind's volume of 0.5 has dropped to about 0.25.
        Assert.InRange(wind.volume, 0.2f, 0.3f);
        Host.Run(0.6f);
        Assert.False(wind.isPlaying);
        // Once the fade is over, the global wind is stopped and its clip is cleared, while the
        // local one on Fire keeps playing.
        Assert.Null(wind.clip);
        Assert.True(local.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StopActionsStopOneSoundAllOfAClipAGroupOrEverything()
    {
        // This door is started before the FSM so the test can see which stop actions reach it.
        AudioSource localDoor = m_world.audio.PlaySoundLocal(Vector3.zero, m_door, m_world.sfx, true, 0, 0, 1);
        PlayMakerFSM fsm = Host.Build(() => Fsm(
            ("Start", new[] { new PlaySounds { clips = new[] { m_door, m_door, m_bell, m_wind }, outputGroups = new[] { m_world.sfx, m_world.music, m_world.music, m_world.ambiant }, loop = true } }),
            ("Missing", new[] { new StopSound { clip = new AudioClip("never played", 1f) } }),
            ("One", new[] { new StopSound { clip = m_door, fadeTime = 0.5f } }),
            ("Named", new[] { new StopAllSoundsWithName { clip = m_door } }),
            ("Group", new[] { new StopAllSound { outputGroup = m_world.music } }),
            ("All", new[] { new StopAllSound { fadeTime = 0.5f } }),
            ("Done", null)));

        Host.Run(0.25f);
        Assert.Equal("One", fsm.ActiveStateName);
        // At 0.25 s the state is One, and the door source GetSource returns is about halfway
        // through its 0.5 s fade from volume 1.
        Assert.InRange(m_world.audio.GetSource(m_door).volume, 0.4f, 0.6f);
        Assert.Equal(new[] { m_door, m_bell }, Playing(m_world.music));
        // StopSound has not touched the local door yet; it stays playing on sfx.
        Assert.True(localDoor.isPlaying);
        Assert.Same(m_world.sfx, localDoor.outputAudioMixerGroup);

        Host.Run(0.35f);
        Assert.Equal("Done", fsm.ActiveStateName);
        Assert.Empty(Playing(m_world.sfx).Concat(Playing(m_world.music)));
        Assert.False(localDoor.isPlaying);
        // By 0.6 s every sfx and music source is stopped, the local door included, but the ambient
        // wind is still in the 0.5 s fade of the All state.
        Assert.Equal(new[] { m_wind }, Playing(m_world.ambiant));
        Host.Run(0.5f);
        Assert.Empty(Playing(m_world.ambiant));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FinishedGlobalSourcesAreCleanedAndServeTheNextSoundOfTheirGroup()
    {
        AudioSource door = m_world.audio.PlaySoundGlobal(m_door, m_world.sfx);
        // The bell source has not finished, so it keeps its clip while the finished door source is
        // cleaned.
        AudioSource delayed = m_world.audio.PlaySoundGlobal(m_bell, m_world.sfx, false, 0, 8f, 1);
        Host.Run(4.9f);
        // The door clip lasts 1 s, but its source still holds it at 4.9 s; cleaning comes between
        // 4.9 s and 5.1 s.
        Assert.Equal(m_door, door.clip);

        Host.Run(0.2f);
        Assert.Null(door.clip);
        Assert.False(door.gameObject.activeSelf);
        Assert.Equal(m_bell, delayed.clip);
        // A new sound on the same group reuses the cleaned, deactivated source object.
        Assert.Same(door, m_world.audio.PlaySoundGlobal(m_wind, m_world.sfx));
        Assert.True(door.isPlaying);
    }

    [Fact]
    public void FxActionsPlayOnTheFxManagerSecondSourceUnlessBusyAndRandomClipsDoNotRepeat()
    {
        FXManager.CustomAudioSource first = null, second = null;
        PlayMakerFSM fsm = Host.Build(() =>
        {
            var fx = new GameObject("FX").AddComponent<FXManager>();
            // Set fills the FXManager's two source fields, so the test keeps handles to both.
            Set(fx, "source1", first = new FXManager.CustomAudioSource { source = fx.gameObject.AddComponent<AudioSource>() });
            Set(fx, "source2", second = new FXManager.CustomAudioSource { source = fx.gameObject.AddComponent<AudioSource>() });
            PlayMakerFSM f = Fsm(("Fx", new[] { new PlayFX { clip = m_wind, waitForEndOfSound = true } }), ("Idle", null));
            f.AddState("Random", new PlayFXRandom { clips = new[] { m_door, m_bell } });
            f.AddTransition("Idle", "NEXT", "Random");
            f.AddTransition("Random", "FINISHED", "Idle");
            return f;
        });
        // PlayFX puts the 2 s wind on the second source and waits for its end: still Fx at 1.9 s,
        // Idle by 2.1 s.
        Host.Run(1.9f);
        Assert.Equal("Fx", fsm.ActiveStateName);
        Assert.Equal(m_wind, second.lastClipPlayed);
        Host.Run(0.2f);
        Assert.Equal("Idle", fsm.ActiveStateName);

        // Seeding makes the two random picks repeatable.
        Random.InitState(4);
        // Each NEXT runs Random, which finishes straight back to Idle, so two events give two
        // picks with no time between them.
        fsm.SendEvent("NEXT");
        fsm.SendEvent("NEXT");
        // The two picks differ and both still play, so one pick landed on each source: the second
        // source was busy when the other pick came.
        Assert.Equal(new[] { m_bell, m_door }, new[] { first.lastClipPlayed, second.lastClipPlayed }.OrderBy(c => c.name));
        Assert.True(first.isPlaying && second.isPlaying);
    }

    [Fact]
    public void MenuButtonsSoundWhileInteractableAndAudioCallersPlayInTheirGroup()
    {
        // MenuButtonsSounds finds its hover and select clips among these registered resources.
        Host.RegisterResource("Hover", m_bell);
        Host.RegisterResource("Select", m_door);
        Button button = Host.Build(() =>
        {
            var b = new GameObject("Play").AddComponent<Button>();
            b.gameObject.AddComponent<MenuButtonsSounds>();
            var caller = b.gameObject.AddComponent<AudioCaller>();
            caller.outputGroup = m_world.music;
            b.onClick.AddListener(() => caller.PlaySoundGlobal(m_wind));
            return b;
        });
        Host.Step();
        Host.PointerEnter(button.gameObject);
        // Hover plays one sfx clip; the click adds a second, and the AudioCaller sends the wind
        // into its own music group.
        Assert.Single(Playing(m_world.sfx));
        Host.Click(button);
        Assert.Equal(2, Playing(m_world.sfx).Length);
        Assert.Equal(new[] { m_wind }, Playing(m_world.music));

        // 2.1 s lets the longest clip, the 2 s wind, end before the non-interactable checks.
        Host.Run(2.1f);
        button.interactable = false;
        Host.PointerEnter(button.gameObject);
        Host.Click(button);
        Assert.Empty(Playing(m_world.sfx));
    }

    [Fact]
    public void AnArrangementStopsItsSourcesOrLaunchesThemAfterItsDelayWithAFadeIn()
    {
        // Each source is a looped wind at volume 0.8 on the ambient group; playOnAwake is the only
        // thing that differs.
        AudioSource Source(GameObject go, bool playOnAwake)
        {
            var s = go.AddComponent<AudioSource>();
            s.playOnAwake = playOnAwake;
            s.clip = m_wind;
            s.loop = true;
            s.volume = 0.8f;
            s.outputAudioMixerGroup = m_world.ambiant;
            return s;
        }
        AudioSource quiet = null, launched = null;
        Host.Build(() =>
        {
            var still = new GameObject("Still").AddComponent<AudioSourceArrangement>();
            still.sources = new[] { quiet = Source(still.gameObject, true) };
            var playing = new GameObject("Launched").AddComponent<AudioSourceArrangement>();
            playing.sources = new[] { launched = Source(playing.gameObject, false) };
            playing.launchAtStart = true;
            playing.delay = 0.5f;
            playing.fadeTime = 1f;
        });
        Host.Step();
        // Neither plays after one step: the arrangement keeps the playOnAwake source quiet, and
        // the other waits out its 0.5 s delay.
        Assert.False(quiet.isPlaying || launched.isPlaying);
        Host.Run(1f);
        Assert.True(launched.isPlaying);
        // At 1 s, 0.5 s into the 1 s fade-in, the volume is about half of 0.8.
        Assert.InRange(launched.volume, 0.4f, 0.6f);
        Host.Run(0.6f);
        // The finished fade-in restores the source's own volume of 0.8.
        Assert.Equal(0.8f, launched.volume);
    }

    [Fact]
    public void FootstepsAndTheAreaEventActionFollowTheGroundLayerUnderTheListener()
    {
        Host.NameLayer(8, "Grass");
        Host.NameLayer(9, "Stone");
        Footsteps steps = null;
        CharacterMotor motor = null;
        PlayMakerFSM left = null, entered = null;
        Host.Build(() =>
        {
            // The two grounds are 10 wide, centred at x 0 and 10, so they meet at x 5 and their
            // tops sit at y 0.
            Ground("Grass", 8, 0f);
            Ground("Stone", 9, 10f);
            var player = new GameObject("Player");
            motor = player.AddComponent<CharacterMotor>();
            motor.m_animator = player.AddComponent<Animator>();
            // Set stores whatever NavMeshAgent GetComponent returns on the player into the motor's
            // m_agent field.
            Set(motor, "m_agent", player.GetComponent<UnityEngine.AI.NavMeshAgent>());
            motor.footstepSource = player.AddComponent<AudioSource>();
            var listener = new GameObject("Feet").AddComponent<AreaListener>();
            listener.transform.SetParent(player.transform, false);
            listener.mask = LayerMask.GetMask("Grass", "Stone");
            steps = new GameObject("Footsteps").AddComponent<Footsteps>();
            steps.transform.SetParent(player.transform, false);
            steps.listener = listener;
            steps.areas = new[] { Area("Grass"), Area("Stone") };
            left = Fsm(("Watching", new[] { new AreaEventAction { listener = listener, area = "Grass", eventType = AreaEventAction.AreaEventType.OnExitArea, sendEvent = FsmEvent.GetFsmEvent("LEFT") } }));
            // With no eventType set, this AreaEvent fires its event when the Stone area applies,
            // as the state change below shows.
            entered = Fsm(("Watching", new[] { new AreaEventAction { listener = listener, area = "Stone", sendEvent = FsmEvent.GetFsmEvent("ON STONE") } }));
            left.AddState("Left grass");
            left.AddTransition("Watching", "LEFT", "Left grass");
            entered.AddState("On stone");
            entered.AddTransition("Watching", "ON STONE", "On stone");
        });
        var log = new List<string>();
        foreach (Footsteps.Area area in steps.areas)
        {
            // The listeners are added after Build so the log records only what the Footsteps areas
            // raise from here on.
            area.OnFootstep.AddListener(() => log.Add("step on " + area.name));
            area.OnEnterArea.AddListener(() => log.Add("enter " + area.name));
            area.OnExitArea.AddListener(() => log.Add("exit " + area.name));
        }
        Host.Frames(2);
        motor.PlayFootstepEvent();
        Assert.True(motor.footstepSource.isPlaying);
        // A step at the origin is over the grass only; the grass exit event has not fired and the
        // stone one not yet.
        Assert.Equal(new[] { "Watching", "Watching" }, new[] { left.ActiveStateName, entered.ActiveStateName });

        // x 10 is the middle of the stone box and outside the grass box, which ends at x 5.
        motor.transform.position = new Vector3(10f, 0f, 0f);
        Host.Frames(2);
        motor.PlayFootstepEvent();
        // Exit of the old area comes before entry into the new one, and each footstep is reported
        // for the area the listener is in.
        Assert.Equal(new[] { "enter Grass", "step on Grass", "exit Grass", "enter Stone", "step on Stone" }, log);
        Assert.Equal(new[] { "Left grass", "On stone" }, new[] { left.ActiveStateName, entered.ActiveStateName });
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// The box is 1 high and centred at y -0.5, so its top is flush with y 0 where the player
    /// stands.
    /// </summary>
    static void Ground(string name, int layer, float x)
    {
        var ground = new GameObject(name) { layer = layer };
        ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
        ground.transform.position = new Vector3(x, -0.5f, 0f);
    }

    static Footsteps.Area Area(string name)
    {
        // Each area gets one 0.3 s clip named after it and new UnityEvents, so listeners can be
        // added to them.
        return new Footsteps.Area { name = name, clips = new[] { new AudioClip(name, 0.3f) }, OnFootstep = new UnityEvent(), OnEnterArea = new UnityEvent(), OnExitArea = new UnityEvent() };
    }

    [Fact]
    public void ATorchPlaysAFarHeardSourceOnItsAnimatorEachTimeItIsLit()
    {
        var torch = ScriptableObject.CreateInstance<TorchSound>();
        torch.audioClips = new[] { m_wind };
        torch.mixerGroup = m_world.ambiant;
        torch.volume = 0.4f;
        Animator animator = Host.Build(() =>
        {
            var a = new GameObject("Torch").AddComponent<Animator>();
            a.AddState("Off");
            a.AddState("Lit");
            a.AddBehaviour(torch, "Lit");
            return a;
        });
        Host.Step();
        // The behaviour adds no AudioSource until the Lit state is entered.
        Assert.Null(animator.GetComponent<AudioSource>());

        animator.Play("Lit");
        AudioSource source = animator.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        // The source takes the torch's clip, group and volume, is fully 3D with a spatialBlend of
        // 1, and is heard up to a maxDistance of 30.
        Assert.Equal(new object[] { m_wind, m_world.ambiant, 0.4f, 1f, 30f }, new object[] { source.clip, source.outputAudioMixerGroup, source.volume, source.spatialBlend, source.maxDistance });

        source.Stop();
        animator.Play("Off");
        animator.Play("Lit");
        // Lighting the torch again reuses and restarts its source rather than adding another.
        Assert.Single(animator.GetComponents<AudioSource>());
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void WaitForEndOfSoundSetSoundToGlobalAndCheckSoundEndedFollowASceneSound()
    {
        AudioSource radio = null;
        Host.RegisterScene("Radio", () =>
        {
            radio = new GameObject("Radio").AddComponent<AudioSource>();
            radio.clip = m_wind;
            radio.outputAudioMixerGroup = m_world.music;
        });
        // The radio belongs to the additively loaded Radio scene; the two frames let that load
        // finish before the FSM is built.
        m_world.scenes.LoadSceneAdditive("Radio", false);
        Host.Frames(2);
        PlayMakerFSM fsm = Host.Build(() => Fsm(
            ("Wait", new[] { new WaitForEndOfSound { source = radio, waitTo = 0.5f } }),
            ("Global", new[] { new SetSoundToGlobal { source = radio } }),
            ("Check", new[] { new CheckSoundEnded { clip = m_wind, isTrue = FsmEvent.GetFsmEvent("ENDED"), everyFrame = true } }),
            ("Ended", null)));
        // ENDED is a custom event, so its transition is added after Fsm builds the states.
        fsm.AddTransition("Check", "ENDED", "Ended");
        Host.Run(0.8f);
        Assert.Equal("Wait", fsm.ActiveStateName);
        Host.Run(0.3f);
        // The state chain stays on Wait at 0.8 s and has gone through Global to Check by 1.1 s.
        Assert.Equal("Check", fsm.ActiveStateName);

        m_world.scenes.UnloadSpecificScene("Radio");
        Host.Frames(2);
        Assert.True(radio && radio.isPlaying);
        // SetSoundToGlobal moved the radio into the audio manager's scene, so unloading Radio
        // leaves it alive and playing.
        Assert.Equal(m_world.audio.gameObject.scene, radio.gameObject.scene);
        // Within another second the 2 s wind ends, and CheckSoundEnded, polling every frame, sends
        // ENDED.
        Host.Run(1f);
        Assert.Equal("Ended", fsm.ActiveStateName);
        Assert.Empty(Host.Errors);
    }
}
