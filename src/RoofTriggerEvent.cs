/*
 * Hides a roof sprite while its trigger is occupied. Enter fades the sprite to zero over duration
 * along curve and then deactivates it; exit reactivates it and rewinds the fade.
 */
using System.Collections;
using Helper.Animation;
using UnityEngine;

public class RoofTriggerEvent : TriggerEvent
{
    public SpriteRenderer roof;

    [Header("Animation Settings")]
    public float duration = 0.5f;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    private SpriteRendererFade m_animation;

    void Reset()
    {
        roof = GetComponent<SpriteRenderer>();
    }

    void Awake()
    {
        // The fade component is added at runtime and set up once with target 0, so duration and
        // curve are read only in Awake.
        m_animation = roof.gameObject.AddComponent<SpriteRendererFade>();

        Hashtable animParams = new Hashtable();
        animParams.Add("Duration", duration);
        animParams.Add("Curve", curve);
        animParams.Add("Target", 0f);

        m_animation.Initialize(animParams);
    }
    
    public override void OnCustomTriggerEnter()
    {
        m_animation.Play(()=> { roof.gameObject.SetActive(false); });
    }

    public override void OnCustomTriggerExit()
    {
        roof.gameObject.SetActive(true);
        m_animation.Rewind();
    }
}
