/*
 * Drives the options-menu widgets the way the menu does: each test builds its objects inside
 * Host.Build, subscribes to OnChange only afterwards, then moves a Slider or Dropdown or clicks a
 * Button. It advances time with Host.Run or Host.Frames and then checks the mixer, the reported
 * values or the Screen state.
 */
using System.Collections.Generic;
using Helper.UI;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static Inspector;

// J30: settings widgets as the options menu drives them.
public class SettingsWidgetTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this reset gives each test an empty host.
    /// </summary>
    public SettingsWidgetTests() { Host.Reset(); }

    // The game has no drop-down setting of its own; a menu's would derive as this one does.
    class QualitySetting : DropDownSetting { }

    [Fact]
    public void AVolumeSliderSetsTheMixerAtOnceAndReportsTheChangeOnceTheSliderRests()
    {
        var mixer = new AudioMixer("Mixer");
        VolumeSetting volume = null;
        int changes = 0;
        Host.Build(() =>
        {
            volume = UI("Music", null, typeof(VolumeSetting)).GetComponent<VolumeSetting>();
            volume.group = mixer.AddGroup("Master/Music");
            volume.parameter = "MusicVolume";
            volume.min = -30f;
            volume.max = 0f;
        });
        volume.OnChange += () => changes++;
        // Before any slider move, the mixer already reads -80 dB, the value a slider at 0 gives
        // below, not the -30 set as min.
        Assert.True(mixer.GetFloat("MusicVolume", out float db) && db == -80f);

        Slider slider = volume.GetComponent<Slider>();
        // The mixer follows the slider linearly from min to max at once: 0.5 gives -30 + 0.5 × 30
        // = -15 dB, with no time run.
        slider.value = 0.5f;
        mixer.GetFloat("MusicVolume", out db);
        Assert.Equal(-15f, db);
        Host.Run(0.5f);
        slider.value = 1f;
        Host.Run(0.5f);
        // The slider moved again 0.5 s ago, so nothing is reported yet; 0.3 s later a single
        // report covers both moves, with value 1 and the mixer at max, 0 dB.
        Assert.Equal(0, changes);
        Host.Run(0.3f);
        Assert.Equal(1, changes);
        Assert.Equal(1f, volume.value);
        mixer.GetFloat("MusicVolume", out db);
        Assert.Equal(0f, db);

        // InitializeValue sets both mixer and slider; 0 maps to -80 dB, not to min.
        volume.InitializeValue(0f);
        mixer.GetFloat("MusicVolume", out db);
        Assert.Equal(-80f, db);
        Assert.Equal(0f, slider.value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADropDownSettingTakesItsFirstValueAndReportsEachChoice()
    {
        QualitySetting quality = null;
        var values = new List<object>();
        Host.Build(() =>
        {
            quality = UI("Quality", null, typeof(QualitySetting)).GetComponent<QualitySetting>();
            quality.GetComponent<Dropdown>().AddOptions(new List<string> { "Low", "Medium", "High" });
        });
        quality.OnChange += () => values.Add(quality.value);
        Assert.Equal(0, quality.value);

        quality.InitializeValue(2);
        Assert.Equal(2, quality.GetComponent<Dropdown>().value);
        quality.GetComponent<Dropdown>().value = 1;
        // InitializeValue(2) is reported as well as the direct Dropdown change to 1, one entry
        // each.
        Assert.Equal(new object[] { 2, 1 }, values);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheDefaultResolutionButtonGoesFullScreenAndPicksFromTheLargestResolution()
    {
        Button button = null;
        SetDefaultResolution setter = null;
        Host.Build(() =>
        {
            button = UI("Default resolution", null, typeof(Image), typeof(Button)).GetComponent<Button>();
            setter = button.gameObject.AddComponent<SetDefaultResolution>();
            setter.resolutionIndex = 1;
            button.onClick.AddPersistentListener(setter, "SetStartingResolution");
        });
        // It sets the default once when it starts, then on each click.
        Host.Frames(5);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
        // Undo what start-up did so the click's own effect shows.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Screen.SetResolution(800, 600, false);
        Host.Click(button);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // Right after a click the screen is 1280x720 and full screen; the pick for resolutionIndex
        // 1, 1600x900, lands within four frames.
        Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
        Assert.True(Screen.fullScreen);
        Host.Frames(4);
        Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });

        // With index 9, nothing replaces the 1280x720 the click sets.
        setter.resolutionIndex = 9;
        Host.Click(button);
        Host.Frames(4);
        Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
        Assert.Empty(Host.Errors);
    }
}
