/*
 * Scales the language buttons to mark the active language. SetLanguage switches Language, rescales
 * the buttons and sends the button-sound event to the PlayMakerFSM, which Init must fetch before
 * this.
 */
using UnityEngine;
using TMPro;

public class OptionsManager : MonoBehaviour
{
    public Transform[] languagesButtons;

    public float LangSizeSelected = 1f;
    public float LangSizeUnSelected = 0.5f;
    private PlayMakerFSM playMakerFSM;
    private const string eventButton = "ButtonSound";

    private void Start()
    {
        Init();
    }

    private void Update()
    {
    }

    public void Init()
    {
        ResetSizes(Language.lang);
        playMakerFSM = GetComponent<PlayMakerFSM>();
    }

    public void SetLanguage(string language)
    {
        Language.SetLanguage(language);
        ResetSizes(language);
        playMakerFSM.SendEvent(eventButton);
    }

    void ResetSizes(string activeLanguage)
    {
        for (int i = 0; i < languagesButtons.Length; i++)
        {
            // Contains is a substring test, so every button name holding the language string is
            // enlarged.
            if (languagesButtons[i].name.Contains(activeLanguage))
            {
                languagesButtons[i].localScale = Vector3.one * LangSizeSelected;
            }
            else
            {
                languagesButtons[i].localScale = Vector3.one * LangSizeUnSelected;
            }
        }
    }
}
