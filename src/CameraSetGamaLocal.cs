/*
 * Maps a global brightness value onto the input range of a SaturationLevels component and saves
 * the value in PlayerPrefs. The value is static, so every instance reapplies in Update when it
 * differs from the last value that instance applied. In edit mode it reapplies each frame. SetGama
 * stores and applies a new value at once.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CameraSetGamaLocal : MonoBehaviour
{
    #region Fields

    public Slider slider;
    public SaturationLevels saturationLevels;
    public static float globalGama = 0;

    float oldGama;

    static bool initialised;

    const string playerPrefID = "globalGama";

    #endregion


    void Awake()
    {
        if(!initialised)
        {
            globalGama = PlayerPrefs.GetFloat(playerPrefID, 0);
            OnChangeGama();
        }

        if(slider != null)
            slider.value = globalGama;
    }

    void Update()
    {
        if(!Application.isPlaying || oldGama != globalGama)
            OnChangeGama();
    }

    void OnChangeGama()
    {
        oldGama = globalGama;

        if(saturationLevels == null)
            return;

        if (globalGama < 0)
        {
            // Negative values raise the black point, e.g. -0.5 gives minInput 127. Lerp clamps its
            // factor, so values below -1 act as -1.
            saturationLevels.minInput = Mathf.Lerp(0, 254, -globalGama);
            saturationLevels.maxInput = 255;
        }
        else if (globalGama > 0)
        {
            saturationLevels.minInput = 0;
            // Positive values lower the white point, e.g. 0.5 gives maxInput 127.5 and 1 gives 0.
            saturationLevels.maxInput = Mathf.Lerp(0, 255, 1 - globalGama);
        }
        else
        {
            saturationLevels.minInput = 0;
            saturationLevels.maxInput = 255;
        }
    }

    public void SetGama(float newValue)
    {
        globalGama = newValue;
        PlayerPrefs.SetFloat(playerPrefID, globalGama);

        OnChangeGama();
    }
}
