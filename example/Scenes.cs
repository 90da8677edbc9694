// The engine's part for the start and the tests: builders of the scenes the game needs, with the
// components and inspector values a scene file would hold (scenes are engine data, not written).
using System.Reflection;
using FictionEngine.Engine;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
    public const string Persistent = "Persistent";
    public const string First = "Start";

    // Registers "Persistent" and the first scene; the first scene launches the story at storyPath, if any.
    public static void Register(string storyPath = null)
    {
        Host.RegisterScene(Persistent, BuildPersistent);
        Host.RegisterScene(First, () => BuildFirst(storyPath));
    }

    // Sets a serialized field as the inspector does, private ones included.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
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
        Set(gameData, "m_sceneController", sceneController);
        // Saves on the frame that asks for them, so no save outlives its run (tests reset the engine).
        gameData.allowMultipleThreading = false;
        Add<TextController>("Text Controller");
        Add<FictionGlobalObjectsData>("Fiction Global Objects Data");

        var mixer = new AudioMixer("Master");
        var audio = Add<AudioManager>("Audio Manager");
        audio.sceneController = sceneController;
        Set(audio, "_ambiant", mixer.AddGroup("Ambiant"));
        Set(audio, "_SFX", mixer.AddGroup("SFX"));
        Set(audio, "_music", mixer.AddGroup("Music"));

        BuildFictionEngineObjects();
    }

    static void BuildFictionEngineObjects()
    {
        var root = new GameObject("Fiction Engine Objects").transform;
        root.gameObject.AddComponent<StoryManager>();
        root.gameObject.AddComponent<CharactersFictionDelayer>();

        var buttons = Add<FictionButtonsManager>("Buttons", root);
        var layout = Add<VerticalLayoutGroup>("Layout", buttons.transform);
        layout.gameObject.AddComponent<ContentSizeFitter>();
        for (int i = 0; i < 3; i++)
        {
            var button = Add<FictionButton>("Button " + i, layout.transform);
            button.gameObject.AddComponent<HorizontalLayoutGroup>();
            Add<TMPro.TextMeshProUGUI>("Text", button.transform);
        }
        var force = Add<ForceContinueButton>("Force Button", buttons.transform);
        force.gameObject.AddComponent<Button>().onClick.AddPersistentListener(force, "OnClick");
        Add<Text>("Text", force.transform).text = ">>";
        force.gameObject.SetActive(false);
    }
}
