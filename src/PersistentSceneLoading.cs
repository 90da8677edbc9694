/*
 * Loads the scene named Persistent additively when it is not already loaded. When this component
 * did the loading, it then replays scene-entry setup for the active scene: loading its text lines,
 * registering it as active, fading in from opaque and running the after-load callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FictionEngine.Engine;

public class PersistentSceneLoading : MonoBehaviour
{
    private bool m_loaded;

    private void Awake()
    {
        // When Persistent is already loaded, m_loaded stays false and Start does nothing.
        if (!SceneManager.GetSceneByName("Persistent").isLoaded)
        {
            SceneManager.LoadScene("Persistent", LoadSceneMode.Additive);
            m_loaded = true;
        }
    }

    private void Start()
    {
        //Start is called after persistent Awake
        if (m_loaded)
        {
            // Expects a TextController to exist once Persistent is loaded.
            TextController r = FindObjectOfType<TextController>();
            r.LoadSceneLines(SceneManager.GetActiveScene().name);

            //Unity Editor Scene Init

            SceneController.instance.m_activeScenes.Add(SceneManager.GetActiveScene().name);

            // Alpha is set to 1 first, so the screen starts covered before the Fade coroutine
            // runs.
            SceneController.instance.faderCanvasGroup.alpha = 1;
            SceneController.instance.StartCoroutine(SceneController.instance.Fade(0f, 1f, new Color(), true));
            SceneController.instance.AfterSceneLoadMethod(SceneManager.GetActiveScene().name);
        }
    }
}
