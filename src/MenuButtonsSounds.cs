/*
 * Plays hover and click sounds for a UI Button through the AudioManager SFX group, skipping both
 * while the button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButtonsSounds : EventTrigger
{

    static AudioClip hoverClip;
    static AudioClip SelectClip;

    Button button;

    void Start()
    {
        button = GetComponent<Button>();

        // The clips are static, so they are loaded from Resources once and then shared by every
        // button using this component.
        if (hoverClip == null)
        {
            hoverClip = Resources.Load<AudioClip>("Hover");
        }

        if (SelectClip == null)
        {
            SelectClip = Resources.Load<AudioClip>("Select");
        }
    }

    void Update()
    {
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (!button.interactable)
            return;
        AudioManager.instance.PlaySoundGlobal(hoverClip, AudioManager.SFX);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        if (!button.interactable)
            return;
        AudioManager.instance.PlaySoundGlobal(SelectClip, AudioManager.SFX);
    }
}
