/*
 * Tests screen effects; each test starts from Host.Reset. A cutscene FSM chains Bars, Fade in,
 * Fade out and Done through FINISHED and its own finish events, checked against the CinematicBars
 * animator's Visible bool and the PlaneFader's black Image. The camera tests share a 16x8 screen:
 * one reads Host.RenderedMaterials in the order effects used them, one asks AnalyseScreenPixels
 * whether a rect's area is light, and one follows a gamma slider into every SaturationLevels.
 */
using System.Linq;
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using Helper.Utilities;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13: cinematic bars and black fades from FSM actions; the camera's image effects.
public class ScreenEffectTests
{
    public ScreenEffectTests() { Host.Reset(); }

    [Fact]
    public void CutsceneFsmShowsColouredBarsFadesToBlackAndBackAndTheBarsLeaveOnTheNextScene()
    {
        SceneController scenes = null;
        Animator bars = null;
        Image top = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            // CinematicBars is given this SceneController. Calling AfterSceneLoadMethod on it
            // later is what hides the bars.
            scenes = new GameObject("SceneController").AddComponent<SceneController>();
            var cinematic = new GameObject("Cinematic bars");
            bars = cinematic.AddComponent<Animator>();
            top = new GameObject("Top").AddComponent<Image>();
            top.transform.SetParent(cinematic.transform);
            var component = cinematic.AddComponent<CinematicBars>();
            component.Set("animator", bars);
            component.sceneController = scenes;

            fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
            fsm.AddState("Bars", new SetCinematicBars { color = Color.red });
            // Each black fade lasts 1 s and sends its named event when done, which the transitions
            // below follow.
            fsm.AddState("Fade in", new BlackFadeIn { duration = 1f, finishEvent = FsmEvent.GetFsmEvent("Black") });
            fsm.AddState("Fade out", new BlackFadeOut { duration = 1f, finishEvent = FsmEvent.GetFsmEvent("Clear") });
            fsm.AddState("Done");
            fsm.AddTransition("Bars", "FINISHED", "Fade in");
            fsm.AddTransition("Fade in", "Black", "Fade out");
            fsm.AddTransition("Fade out", "Clear", "Done");
        });
        Host.Step();
        Assert.True(bars.GetBool("Visible"));
        Assert.Equal(Color.red, top.color);
        // After one step the bars are red and visible, and Bars has already finished into Fade in.
        Assert.Equal("Fade in", fsm.ActiveStateName);

        Host.Run(0.5f);
        Image black = PlaneFader.instance.GetComponentInChildren<Image>();
        // Halfway through the 1 s fade-in, the PlaneFader's black image is about half opaque.
        Assert.InRange(black.color.a, 0.3f, 0.7f);

        Host.RunUntil(() => fsm.ActiveStateName == "Done", 3f);
        Assert.Equal(0f, black.color.a);
        Assert.False(black.gameObject.activeSelf);
        // After the fade-out the black image is clear and switched off. The bars stay until a
        // scene load.
        Assert.True(bars.GetBool("Visible"));

        scenes.AfterSceneLoadMethod("Next");
        Assert.False(bars.GetBool("Visible"));
        Assert.Empty(Host.Errors);
    }

    // A main camera clearing to a colour on a 16x8 screen.
    static Camera MainCamera(Color clear)
    {
        // The 16x8 resolution matches the texture ScreenPixel reads and the _ScreenResolution
        // vector asserted below.
        UnityEngine.Screen.SetResolution(16, 8, false);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = clear;
        return camera;
    }

    static Color ScreenPixel(int x, int y)
    {
        // ReadPixels copies the whole 16x8 screen into a new texture, read back at (x, y).
        var read = new Texture2D(16, 8);
        read.ReadPixels(new Rect(0, 0, 16, 8), 0, 0);
        return read.GetPixel(x, y);
    }

    static float Value(Material material, string name) { return material.GetFloat(name); }

    [Fact]
    public void ImageEffectsHandTheImageOnToTheScreenGivingTheirMaterialsTheirValues()
    {
        var grey = new Color(0.5f, 0.5f, 0.5f, 1f);
        Material twoPass = new Material(Shader.Find("Two pass")), onePass = new Material(Shader.Find("One pass"));
        ApplyPostProcessMaterial apply = null;
        FrankensteinNoiseCam noise = null;
        Host.Build(() =>
        {
            Camera camera = MainCamera(grey);
            var levels = camera.gameObject.AddComponent<SaturationLevels>();
            levels.saturation = 0.5f;
            // A minInput of 51 shows up as _MinIn 0.2, which is 51/255. Saturation 0.5 passes
            // through unchanged.
            levels.minInput = 51f;
            noise = camera.gameObject.AddComponent<FrankensteinNoiseCam>();
            noise.Value = 10f;
            camera.gameObject.AddComponent<PostprocessingBlur>().Set("postprocessMaterial", twoPass);
            apply = camera.gameObject.AddComponent<ApplyPostProcessMaterial>();
            apply.PostProcessMaterial = onePass;
            camera.gameObject.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();

            var volume = new GameObject("Volume").AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
            volume.isGlobal = true;
            volume.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
            Blur blur = volume.sharedProfile.AddSettings<Blur>();
            blur.blurSize.value = 3f;
            blur.blurIterations.value = 2;
        });
        Host.Step();

        // The clear colour still reaches the screen after every effect has handed the image on.
        Assert.Equal(grey, ScreenPixel(3, 5));
        var used = Host.RenderedMaterials;
        // Materials in order of use: levels, noise, the blur's two-pass material twice, then the
        // one-pass material. Everything after these five comes from the volume's Blur settings.
        Assert.Equal(new[] { "Hidden/SaturationLevels", "Assets/Frankenstein/Graphics/Shaders/FrankensteinNoiseCam", "Two pass", "Two pass", "One pass" },
                     used.Take(5).Select(m => m.shader.name));
        Assert.Equal(new[] { 0.5f, 1f, 0.2f, 1f, 0f, 1f }, new[] { "_Saturation", "_Gamma", "_MinIn", "_MaxIn", "_MinOut", "_MaxOut" }.Select(n => Value(used[0], n)));
        // After one step _TimeX is 1 plus one frame time, and _Value copies noise.Value.
        Assert.Equal(new[] { 1f + Host.FrameTime, 10f }, new[] { Value(used[1], "_TimeX"), Value(used[1], "_Value") });
        Assert.Equal(new Vector4(16, 8, 0, 0), used[1].GetVector("_ScreenResolution"));
        // Blur: one downsampling pass then two passes per iteration, the last at half the size plus one.
        Assert.Equal(1 + 2 * 2, used.Count - 5);
        // A blurSize of 3 gives _Parameter 3 × 0.5 + 1 = 2.5.
        Assert.Equal(3f * 0.5f + 1f, Value(used[5], "_Parameter"));

        // Without a material the effect writes nothing; the noise time starts again after 100 seconds.
        // The levels keep the one material they made.
        Material levels = used[0];
        apply.PostProcessMaterial = null;
        Host.Run(100f, 1f);
        Assert.DoesNotContain(onePass, used);
        Assert.Same(levels, used[0]);
        Assert.InRange(Value(used[1], "_TimeX"), 0f, 2f);
        Assert.Empty(Host.Errors);
    }

    // Draws the label's area (2..6 by 1..3 on the 16x8 screen) white, and black around it.
    class LightLabel : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            var image = new Texture2D(16, 8);
            for (int x = 2; x < 6; x++)
                for (int y = 1; y < 3; y++) image.SetPixel(x, y, Color.white);
            Graphics.Blit(image, destination);
        }
    }

    [Fact]
    public void ScreenAnalysisTellsWhetherTheAreaOfARectIsLightEnough()
    {
        Camera camera = null;
        AnalyseScreenPixels analyser = null;
        RectTransform label = null;
        LightLabel drawn = null;
        Host.Build(() =>
        {
            camera = MainCamera(Color.white);
            drawn = camera.gameObject.AddComponent<LightLabel>();
            drawn.enabled = false;
            analyser = camera.gameObject.AddComponent<AnalyseScreenPixels>();
            // A 4x2 rect at (4, 2) covers x 2..6 and y 1..3, the area LightLabel draws white.
            label = new GameObject("Label").AddComponent<Image>().rectTransform;
            label.sizeDelta = new Vector2(4, 2);
            label.position = new Vector3(4, 2, 0);
        });
        var answers = new System.Collections.Generic.List<bool>();
        Host.Step();
        // Each answer arrives through answers.Add a frame or more later. The white clear colour
        // answers true, the dark clear colour (0.1, 0.15, 0.2) false, and the dark background with
        // LightLabel's white area true.
        AnalyseScreenPixels.analyser.IsLightEnough(answers.Add, label, null, 4);
        Host.Step();
        camera.backgroundColor = new Color(0.1f, 0.15f, 0.2f);
        AnalyseScreenPixels.analyser.IsLightEnough(answers.Add, label, null, 4);
        Host.Frames(2);
        // Only the label's own area is light.
        drawn.enabled = true;
        AnalyseScreenPixels.analyser.IsLightEnough(answers.Add, label, null, 4);
        Host.Frames(2);
        Assert.Equal(new[] { true, false, true }, answers);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheGammaSliderSetsTheLevelsInputRangeKeepsItAndEveryCameraFollows()
    {
        SaturationLevels first = null, second = null;
        Slider slider = null;
        Host.Build(() =>
        {
            first = new GameObject("Camera").AddComponent<SaturationLevels>();
            second = new GameObject("Other camera").AddComponent<SaturationLevels>();
            slider = new GameObject("Gamma").AddComponent<Slider>();
            // The slider runs from -1, and only the first camera's CameraSetGamaLocal listens to
            // it. The second has no slider yet is expected to follow.
            slider.minValue = -1f;
            var gamma = first.gameObject.AddComponent<CameraSetGamaLocal>();
            gamma.saturationLevels = first;
            gamma.slider = slider;
            slider.onValueChanged.AddListener(gamma.SetGama);
            second.gameObject.AddComponent<CameraSetGamaLocal>().saturationLevels = second;
        });
        Host.Step();

        slider.value = -0.5f;
        Host.Step();
        // Both cameras get a minInput of 127 from -0.5, which is half of 255 rounded down, while
        // maxInput stays 255.
        Assert.Equal(new[] { 127f, 255f }, new[] { first.minInput, first.maxInput });
        Assert.Equal(new[] { 127f, 255f }, new[] { second.minInput, second.maxInput });
        Assert.Equal(-0.5f, PlayerPrefs.GetFloat("globalGama"));

        slider.value = 0.2f;
        Host.Step();
        // At 0.2, minInput goes back to 0 and maxInput becomes 204, which is 255 less a fifth.
        Assert.Equal(new[] { 0f, 204f }, new[] { second.minInput, second.maxInput });

        // A new scene's camera starts from the kept value.
        CameraSetGamaLocal.globalGama = 0f;
        var later = Host.Build(() =>
        {
            var levels = new GameObject("Later camera").AddComponent<SaturationLevels>();
            levels.gameObject.AddComponent<CameraSetGamaLocal>().saturationLevels = levels;
            return levels;
        });
        Assert.Equal(204f, later.maxInput);
        Assert.Empty(Host.Errors);
    }
}
