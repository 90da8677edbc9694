// A dialogue scene as the game lays it out: the story manager with its delayer and animators manager, a
// character per VPID with its speech bubble, the choice buttons and the force button under
// "Fiction Engine Objects/Buttons".
using System;
using System.Collections.Generic;
using System.Reflection;
using FictionEngine.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueScene
{
    public StoryManager manager;
    public CharactersFictionDelayer delayer;
    public readonly Dictionary<string, FictionCharacter> characters = new Dictionary<string, FictionCharacter>();
    public readonly List<FictionButton> buttons = new List<FictionButton>();
    public Button forceButton;
    public bool ended;

    public static void SetField(object target, string name, object value) { Inspector.Set(target, name, value); }

    static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    // Builds the scene with one character for each VPID given.
    public static DialogueScene Build(params string[] vpids)
    {
        DialogueScene scene = Lay(vpids);
        StandIn.Host.Step();
        return scene;
    }

    // Lays the objects out without running a frame, as inside a scene's builder.
    public static DialogueScene Lay(params string[] vpids)
    {
        var scene = new DialogueScene();
        StandIn.Host.Build(() =>
        {
            var root = new GameObject("Fiction Engine Objects");
            var managerObject = new GameObject("Story Manager");
            managerObject.transform.SetParent(root.transform);
            scene.manager = managerObject.AddComponent<StoryManager>();
            scene.delayer = managerObject.AddComponent<CharactersFictionDelayer>();
            managerObject.AddComponent<FictionAnimatorsManager>();

            var canvas = UI("Canvas", root.transform);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            foreach (string vpid in vpids)
                scene.characters[vpid] = Character(vpid, canvas.transform);

            var buttons = UI("Buttons", root.transform);
            buttons.AddComponent<Canvas>();
            var layout = UI("Layout", buttons.transform);
            layout.AddComponent<VerticalLayoutGroup>();
            layout.AddComponent<ContentSizeFitter>();
            for (int i = 0; i < 3; i++)
            {
                var button = UI("Choice " + i, layout.transform);
                button.AddComponent<HorizontalLayoutGroup>();
                UI("Label", button.transform).AddComponent<TextMeshProUGUI>();
                scene.buttons.Add(button.AddComponent<FictionButton>());
            }
            buttons.AddComponent<FictionButtonsManager>();

            var force = UI("Force Button", buttons.transform);
            scene.forceButton = force.AddComponent<Button>();
            scene.forceButton.onClick.AddListener(force.AddComponent<ForceContinueButton>().OnClick);
            force.SetActive(false);
        });
        return scene;
    }

    // Launches the story file as a FictionStory does; ended is set when the story ends.
    public void Launch(string file)
    {
        FictionStory story = StandIn.Host.Build(() => new GameObject("Story").AddComponent<FictionStory>());
        story.file = file;
        story.onEndStory.AddListener(() => ended = true);
        story.Launch();
    }

    static FictionCharacter Character(string vpid, Transform canvas)
    {
        var bubbleRoot = UI("Bubble " + vpid, canvas);
        var inner = UI("Background", bubbleRoot.transform);
        // The bubble's colour: letters appear one by one, so its alpha is left to the text.
        var color = inner.AddComponent<GlobalColor>();
        color.mode = GlobalColor.Mode.UIChildren;
        color.useAlpha = false;
        var text = UI("Text", inner.transform);
        text.AddComponent<Text>();
        var displayer = text.AddComponent<TextDisplayer>();
        displayer.imagesForEachLines = new Sprite[0];
        text.AddComponent<SetTextShadow>().targetUIText = text.GetComponent<Text>();
        var bubble = bubbleRoot.AddComponent<SpeechBubble>();
        bubble.bubble = inner;

        var go = new GameObject("Character " + vpid);
        var character = go.AddComponent<FictionCharacter>();
        SetField(character, "m_VPID", vpid);
        SetField(character, "m_bubble", bubble);
        SetField(character, "m_animator", go.AddComponent<Animator>());
        return character;
    }

    public static CustomPunchline By(string speaker, CustomPunchline line) { line.speaker = speaker; return line; }

    // What the screen shows in the speaker's bubble.
    public string Bubble(string vpid) { return StandIn.Host.ScreenText(characters[vpid].bubble.displayer.textComponent); }

    public string[] Choices()
    {
        return buttons.FindAll(b => b.gameObject.activeInHierarchy).ConvertAll(Label).ToArray();
    }

    public static string Label(FictionButton button) { return button.GetComponentInChildren<TextMeshProUGUI>().text; }

    public void Choose(string label) { StandIn.Host.Click(buttons.Find(b => b.gameObject.activeInHierarchy && Label(b) == label)); }
}
