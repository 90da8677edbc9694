/*
 * Checks how FSM actions, a volume slider, snapshot transitions and scene loads move an
 * AudioMixer's snapshots and exposed float parameters. Each test gets a fresh AudioWorld after
 * Host.Reset. Get reads a parameter back and fails the test if the mixer does not expose it.
 */
using Frankenstein.PlayMaker.Actions;
using Helper.UI;
using Helper.Utilities;
using HutongGames.PlayMaker.Actions;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AudioWorld;

// J16: the mixer's snapshots and exposed parameters, set by FSM actions, settings and scene changes.
public class MixerTests
{
    readonly AudioWorld m_world;

    public MixerTests()
    {
        Host.Reset();
        m_world = new AudioWorld();
    }

    static float Get(AudioMixer mixer, string parameter)
    {
        Assert.True(mixer.GetFloat(parameter, out float value));
        return value;
    }

    [Fact]
    public void AnFsmFadesAMixerPropertyAndTheReseterClearsItAfterTheNextSceneLoad()
    {
        AudioMixer mixer = m_world.mixer;
        mixer.AddExposedParameter("Master_Volume", 0f);
        mixer.AddSnapshot("Normal");
        mixer.AddSnapshot("Dream");
        PlayMakerFSM fsm = Host.Build(() =>
        {
            new GameObject("Snapshot Reseter").AddComponent<SnapshotReseter>();
            var snapshots = new GameObject("Snapshots").AddComponent<SnapshotsTransitions>();
            snapshots.m_mixer = mixer;
            // The states run in tuple order. By 0.5 s the Dream snapshot is current and the volume
            // is partway through its fade; after 1.2 s the FSM rests in Faded with the fade
            // complete.
            return Fsm(("Dream", new[] { new SnapshotSimpleTransition { snapshotsTransitions = snapshots, snapshotName = "Dream" } }),
                       ("Fade", new[] { new SetMixerProperty { mixer = mixer, propertyName = "Master_Volume", value = 0.5f, fadeTime = 1f } }),
                       ("Faded", null));
        });
        Host.Run(0.5f);
        Assert.Equal("Dream", mixer.currentSnapshot.name);
        Assert.InRange(Get(mixer, "Master_Volume"), -22f, -18f);
        Host.Run(0.7f);
        Assert.Equal("Faded", fsm.ActiveStateName);
        Assert.Equal(-40f, Get(mixer, "Master_Volume"), 3);

        // The faded -40 holds through the 0.5 s fade to black, and Master_Volume returns to 0 only
        // after the Level load, as the readings at 0.4 s and 0.6 s show.
        m_world.scenes.FadeAndLoadScene("Level", 0.5f, Color.black, false, false);
        Host.Run(0.4f);
        Assert.Equal(-40f, Get(mixer, "Master_Volume"), 3);
        Host.Run(0.2f);
        Assert.Equal(0f, Get(mixer, "Master_Volume"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FadingOnePropertyFadesTheMixersOtherPropertiesOutButNotExcludedOnesNorTheMaster()
    {
        var mixer = new AudioMixer("Ambience");
        foreach (string parameter in new[] { "Master_Volume", "Wind", "Rain", "Thunder" }) mixer.AddExposedParameter(parameter, 0f);
        var data = ScriptableObject.CreateInstance<AudioMixersProperties>();
        // The mixer is registered in AudioMixersProperties at its resource path, so the mixer's
        // other parameters are known when Wind is faded.
        data.mixersNames.Add(new AudioMixersProperties.MixerProperties(mixer));
        Host.RegisterResource(AudioMixersProperties.resourcePath, data);
        Host.Build(() => Fsm(("Wind", new[] { new SetMixerProperty { mixer = mixer, propertyName = "Wind", value = 1.5f, fadeTime = 1f, excludedOthers = new[] { "Thunder" } } })));
        Host.Run(0.6f);
        Assert.InRange(Get(mixer, "Rain"), -80f, -1f);
        Host.Run(0.6f);
        // Wind reaches its target and Rain fades fully out to -80. Thunder, listed in
        // excludedOthers, and Master_Volume both stay at 0.
        Assert.Equal(new[] { 10f, -80f, 0f, 0f }, new[] { Get(mixer, "Wind"), Get(mixer, "Rain"), Get(mixer, "Thunder"), Get(mixer, "Master_Volume") });
    }

    [Fact]
    public void SnapshotTransitionsBlendTheSnapshotsOfAParameterSetAndIgnoreAnUnknownIndex()
    {
        AudioMixerSnapshot normal = m_world.mixer.AddSnapshot("Normal"), cave = m_world.mixer.AddSnapshot("Cave");
        SnapshotsTransitions transitions = Host.Build(() => new GameObject("Snapshots").AddComponent<SnapshotsTransitions>());
        transitions.m_mixer = m_world.mixer;
        // There is one parameter set, with two snapshots weighted 0.3 and 0.7. Index 1 does not
        // exist, so TransitionTo(1) leaves Normal current; index 0 blends both and Cave ends up
        // current.
        Set(transitions, "m_params", new[] { new SnapshotsTransitions.Params { snapshots = new[] { normal, cave }, weights = new[] { 0.3f, 0.7f }, timeToReach = 2f } });
        transitions.TransitionTo(1);
        Assert.Same(normal, m_world.mixer.currentSnapshot);
        transitions.TransitionTo(0);
        Assert.Same(cave, m_world.mixer.currentSnapshot);
        Assert.Equal(0.3f, m_world.mixer.snapshotWeights[normal]);
    }

    [Fact]
    public void AVolumeSliderSetsItsGroupsParameterBetweenItsBoundsAndSilencesAtZero()
    {
        m_world.mixer.AddExposedParameter("Music_Volume", 0f);
        Slider slider = Host.Build(() =>
        {
            var s = new GameObject("Music volume").AddComponent<Slider>();
            s.value = 1f;
            var setting = s.gameObject.AddComponent<VolumeSetting>();
            setting.group = m_world.music;
            setting.parameter = "Music_Volume";
            setting.min = -30f;
            return s;
        });
        Assert.Equal(0f, Get(m_world.mixer, "Music_Volume"));
        slider.value = 0.5f;
        // The slider maps linearly between min and 0: value 1 gives 0 and value 0.5 gives -30 ×
        // 0.5 = -15. Value 0 jumps to -80 instead of -30, silencing the group.
        Assert.Equal(-15f, Get(m_world.mixer, "Music_Volume"));
        slider.value = 0f;
        Assert.Equal(-80f, Get(m_world.mixer, "Music_Volume"));
    }

    [Fact]
    public void TheMasterVolumeFollowsThePlaneFaderThroughAnApplicationManagerSceneLoad()
    {
        m_world.mixer.AddExposedParameter("MasterVolume", 0f);
        Host.RegisterScene("Menu", () => new GameObject("Menu content"));
        Host.Build(() => new GameObject("Application").AddComponent<ApplicationManager>());
        Host.Step();
        ApplicationManager.instance.LoadScene("Menu", false);
        // A quarter second into the load the master volume is partly down, and by the scene switch
        // it is near -80. After the fade back it is 0 again, and the manager ends up disabled.
        Host.Run(0.25f);
        Assert.InRange(Get(m_world.mixer, "MasterVolume"), -60f, -20f);
        Host.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 1f);
        Assert.InRange(Get(m_world.mixer, "MasterVolume"), -80f, -70f);
        Host.Run(0.6f);
        Assert.Equal(0f, Get(m_world.mixer, "MasterVolume"));
        Assert.False(ApplicationManager.instance.enabled);
    }
}
