// The Persistent scene's audio side as the audio jobs meet it: the "Default" mixer (a registered resource) with its
// groups, the SceneController with its fader and TextController, and the AudioManager wired to them in the inspector.
using System.Reflection;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;

class AudioWorld
{
    public readonly AudioMixer mixer = new AudioMixer("Default");
    public readonly AudioMixerGroup ambiant, sfx, music;
    public readonly SceneController scenes;
    public readonly AudioManager audio;

    public AudioWorld()
    {
        ambiant = mixer.AddGroup("Master/Ambiant");
        sfx = mixer.AddGroup("Master/SFX");
        music = mixer.AddGroup("Master/Music");
        Host.RegisterResource("Default", mixer);
        Host.RegisterScene("Level", () => new GameObject("Level content"));
        Host.Build(() =>
        {
            var scenes = new GameObject("SceneController").AddComponent<SceneController>();
            scenes.faderCanvasGroup = new GameObject("Fader").AddComponent<CanvasGroup>();
            scenes.faderCanvasGroup.alpha = 0f;
            scenes.gameObject.AddComponent<TextController>();
            var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            audio.sceneController = scenes;
            Set(audio, "_ambiant", ambiant);
            Set(audio, "_SFX", sfx);
            Set(audio, "_music", music);
            return 0;
        });
        scenes = Object.FindObjectOfType<SceneController>();
        audio = Object.FindObjectOfType<AudioManager>();
    }

    // What the inspector sets in a serialized private field.
    public static void Set(object target, string field, object value) { Inspector.Set(target, field, value); }

    // An FSM whose states follow each other on FINISHED; an empty state (null) ends the chain.
    public static PlayMakerFSM Fsm(params (string name, FsmStateAction[] actions)[] states)
    {
        var fsm = new GameObject("FSM").AddComponent<PlayMakerFSM>();
        for (int i = 0; i < states.Length; i++)
        {
            fsm.AddState(states[i].name, states[i].actions);
            if (i > 0) fsm.AddTransition(states[i - 1].name, "FINISHED", states[i].name);
        }
        return fsm;
    }
}
