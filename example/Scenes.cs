// The engine's part for the start and the tests: builders of the scenes the game needs, with the
// components and inspector values a scene file would hold (scenes are engine data, not written).
using FictionEngine.Engine;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
    public const string Persistent = "Persistent";
    public const string First = "Start";

    static string[] s_speakers = { "Narrator" };

    // Registers "Persistent", with a character for each speaker, and the first scene; the first scene
    // launches the story at storyPath, if any.
    public static void Register(string storyPath = null, params string[] speakers)
    {
        if (speakers.Length > 0)
            s_speakers = speakers;
        Host.RegisterScene(Persistent, BuildPersistent);
        Host.RegisterScene(First, () => BuildFirst(storyPath));
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    public static void BuildFirst(string storyPath)
    {
        Add<PersistentSceneLoading>("Persistent Scene Loading");
        if (storyPath == null)
            return;
        var story = Add<FictionStory>("Story");
        story.file = storyPath;
        story.launchAtStart = true;
    }

    public static void BuildPersistent()
    {
        var canvas = Add<Canvas>("Fader Canvas");
        var fader = Add<CanvasGroup>("Fader", canvas.transform);
        fader.gameObject.AddComponent<Image>();
        var sceneController = fader.gameObject.AddComponent<SceneController>();
        sceneController.faderCanvasGroup = fader;

        var gameData = Add<GameDataManager>("Game Data Manager");
        Inspector.Set(gameData, "m_sceneController", sceneController);
        // Saves on the frame that asks for them, so no save outlives its run (tests reset the engine).
        gameData.allowMultipleThreading = false;
        Add<TextController>("Text Controller");
        Add<FictionGlobalObjectsData>("Fiction Global Objects Data");

        var mixer = new AudioMixer("Master");
        var audio = Add<AudioManager>("Audio Manager");
        audio.sceneController = sceneController;
        Inspector.Set(audio, "_ambiant", mixer.AddGroup("Ambiant"));
        Inspector.Set(audio, "_SFX", mixer.AddGroup("SFX"));
        Inspector.Set(audio, "_music", mixer.AddGroup("Music"));

        DialogueScene.Lay(s_speakers);
    }
}
