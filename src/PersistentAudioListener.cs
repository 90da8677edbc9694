/*
 * Keeps this object's AudioListener following the Player-tagged object with an offset, re-finding
 * the player after each scene load and disabling the other AudioListeners whenever more than one
 * exists.
 */
using UnityEngine;

public class PersistentAudioListener : MonoBehaviour
{
    public SceneController sceneController;
    public Transform playerTR;
    public Vector3 offset = new Vector3(0,2,0);
    public bool takeRotation = true;


    private void Awake()
    {
        if (!enabled)
            return;
        sceneController = FindObjectOfType<SceneController>();
        sceneController.AfterSceneLoad += AfterSceneLoad;
        // Run once directly, since the current scene was already loaded before the handler was
        // subscribed.
        AfterSceneLoad(string.Empty);
    }

    void Update()
    {
        if (playerTR != null)
        {
            transform.position = playerTR.position + offset;
            if (takeRotation)
                transform.rotation = playerTR.rotation;
        }

    }

    public void AfterSceneLoad(string sceneName)
    {
        if (!enabled)
            return;
        // Cleared first so that when no Player is found, Update stops following the previous
        // scene's transform.
        playerTR = null;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            playerTR = player.transform;
        }

        var listeners = FindObjectsOfType<AudioListener>();
        if (listeners.Length > 1)
        {
            for (int i = 0; i < listeners.Length; i++)
            {
                if (listeners[i].gameObject != gameObject)
                {
                    listeners[i].enabled = false;
                }
            }
        }
    }
}
