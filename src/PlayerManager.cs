/*
 * Keeps one scene-wide list of PlayerController references behind a lazily found singleton. The
 * instance getter searches the scene when no instance is cached and logs an error if none exists.
 * Awake removes any duplicate component. GetPlayer returns the first entry of the list, returns
 * null with a warning when the list is empty, and warns when it holds more than one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public List<PlayerController> players = new List<PlayerController>();

    private static PlayerManager _instance;

    public static PlayerManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerManager>();
                if (_instance == null)
                {
                    Debug.LogError("Please add a PlayerManager component in the Persistant scene.");
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogError("More than one PlayerManager is present, this is too much");
            // Removes only this component, so the duplicate's GameObject and its other components
            // stay.
            Destroy(this);
            return;
        }
        _instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static PlayerController GetPlayer()
    {
        if (instance.players.Count == 0)
        {
            Debug.LogWarning("No players in the scene");
            return null;
        }
        if (instance.players.Count > 1)
        {
            Debug.LogWarning("Multiple players in the scene, be carefull!");
        }
        // The list is never filled by this class, so its order is whatever the inspector or other
        // code gave it.
        return instance.players[0];
    }
}
