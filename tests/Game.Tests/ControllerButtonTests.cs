/*
 * Checks that ControllerMappedElement lets a controller key click a mapped Button. The click
 * happens on key release rather than on press, and the mapped icon shows only while the button is
 * interactable. Once the button is disabled, a tap adds no click and the icon is hidden.
 */
using Helper.Input;
using Helper.UI;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Inspector;

// J32: a controller button pressed for a mapped UI element.
public class ControllerButtonTests
{
    /// <summary>
    /// Runs before each test, so no scene carries over.
    /// </summary>
    public ControllerButtonTests() { Host.Reset(); }

    [Fact]
    public void AControllerButtonClicksItsMappedButtonAndShowsItsIconWhileItCanBePressed()
    {
        Button button = null;
        Image icon = null;
        int clicks = 0;
        Host.Build(() =>
        {
            button = UI("Play", null, typeof(Image), typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(() => clicks++);
            icon = UI("Icon", button, typeof(Image)).GetComponent<Image>();
            icon.sprite = Resources.Load<Sprite>("Icons/A");
            button.gameObject.AddComponent<ControllerMappedElement>()
                  .Set("m_settings", new ControllerButton { code = KeyCode.JoystickButton0 }).Set("m_icon", icon);
        });
        Host.Step();
        Assert.True(icon.gameObject.activeSelf);

        // Press and release happen on separate steps, and clicks stay at 0 until the release step.
        Host.PressKey(KeyCode.JoystickButton0);
        Host.Step();
        Assert.Equal(0, clicks);
        Host.ReleaseKey(KeyCode.JoystickButton0);
        Host.Step();
        Assert.Equal(1, clicks);

        button.interactable = false;
        Host.TapKey(KeyCode.JoystickButton0);
        Assert.Equal(1, clicks);
        Assert.False(icon.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
