/*
 * Lives in the Persistent scene. Fades the screen, then unloads the content scenes and loads the next
 * one additively with its text lines, telling listeners before the fade out and after the load.
 * Also loads and unloads single scenes additively without a fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Set by Awake with no check, so the last SceneController to awake is the one held.
    /// </summary>
    public static SceneController instance;

    /// <summary>
    /// Raised with the target scene name and the fade duration before the screen starts to darken.
    /// </summary>
    public event Action<string, float> BeforeSceneFadeOut;
    public event Action<string> AfterSceneLoad;

    public CanvasGroup faderCanvasGroup;
    public GameObject loadingScreen;
    public float fadeDuration = 1f;
    /// <summary>
    /// An entry is added before its load starts and removed before its unload starts, so the
    /// Contains checks below already see scenes that are still loading or unloading.
    /// </summary>
    public List<string> m_activeScenes = new List<string>();

    private bool m_isFading;

    private void Awake()
    {
        instance = this;
    }

    public void FadeAndLoadScene(string sceneName)
    {
        // Defaults: the inspector fadeDuration, a black fade, the loading screen shown and
        // emotions left as they are.
        FadeAndLoadScene(sceneName, fadeDuration, Color.black, true, false);
    }

    public void FadeAndLoadScene(string sceneName, float fadeDuration, Color fadeColor, bool showLoadingScreen, bool resetEmotions)
    {
        if (m_isFading)
            return;

        StartCoroutine(FadeAndSwitchScenes(sceneName, fadeDuration, fadeColor, showLoadingScreen, resetEmotions));
    }

    private IEnumerator FadeAndSwitchScenes(string sceneName, float duration, Color fadeColor, bool showLoadingScreen, bool resetEmotions)
    {
        if (BeforeSceneFadeOut != null)
            BeforeSceneFadeOut(sceneName, duration);

        yield return StartCoroutine(Fade(1f, duration, fadeColor, showLoadingScreen));

        if (resetEmotions && EmotionCollection.instance != null)
            EmotionCollection.instance.ResetAll();

        // Copied with ToArray because UnloadScene removes each name from m_activeScenes, and
        // changing a List while enumerating it throws.
        foreach (string scene in m_activeScenes.ToArray())
            yield return UnloadScene(scene);

        yield return LoadScene(sceneName, true);

        // Runs while the screen is still covered, after the new scene is loaded and made active.
        AfterSceneLoadMethod(sceneName);

        yield return StartCoroutine(Fade(0f, duration, fadeColor, showLoadingScreen));
    }

    public void LoadSceneAdditive(string sceneName, bool setActive)
    {
        if (m_activeScenes.Contains(sceneName))
            return;

        StartCoroutine(LoadScene(sceneName, setActive));
    }

    public void UnloadSpecificScene(string sceneName)
    {
        if (!m_activeScenes.Contains(sceneName))
            return;

        StartCoroutine(UnloadScene(sceneName));
    }

    private IEnumerator LoadScene(string sceneName, bool setActive)
    {
        m_activeScenes.Add(sceneName);
        FindObjectOfType<TextController>().LoadSceneLines(sceneName);

        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // Done after the load finishes, because Unity can only make a loaded scene active; objects
        // created afterwards go into it.
        if (setActive)
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    private IEnumerator UnloadScene(string sceneName)
    {
        m_activeScenes.Remove(sceneName);

        yield return SceneManager.UnloadSceneAsync(sceneName);

        // The lines are dropped only after the scene's objects are gone.
        FindObjectOfType<TextController>().UnloadSceneLines(sceneName);
    }

    public void AfterSceneLoadMethod(string sceneName)
    {
        if (AfterSceneLoad != null)
            AfterSceneLoad(sceneName);
    }

    public IEnumerator Fade(float targetAlpha, float duration, Color fadeColor, bool showLoadingScreen)
    {
        m_isFading = true;
        faderCanvasGroup.blocksRaycasts = true;

        Image fader = faderCanvasGroup.GetComponent<Image>();
        // The tint changes only when darkening, so the fade back in keeps the fade-out colour; the
        // Image stays opaque while the group alpha does the fading.
        if (fader != null && targetAlpha > faderCanvasGroup.alpha)
            fader.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1f);

        if (loadingScreen != null && targetAlpha < faderCanvasGroup.alpha)
            loadingScreen.SetActive(false);

        // Distance divided by duration makes every fade last the given duration from any starting
        // alpha: 0.5 to 1 over 2 s moves 0.25 per second. A duration of 0 gives infinite speed, so
        // the first step lands on the target.
        float speed = Mathf.Abs(faderCanvasGroup.alpha - targetAlpha) / duration;
        while (!Mathf.Approximately(faderCanvasGroup.alpha, targetAlpha))
        {
            faderCanvasGroup.alpha = Mathf.MoveTowards(faderCanvasGroup.alpha, targetAlpha, speed * Time.deltaTime);
            yield return null;
        }

        if (loadingScreen != null && targetAlpha >= 1f)
            loadingScreen.SetActive(showLoadingScreen);

        // Input stays blocked unless the fade ends fully clear.
        faderCanvasGroup.blocksRaycasts = targetAlpha > 0f;
        m_isFading = false;
    }
}
