/*
 * Persists the current scene name and checkpoint id, plus extra data gathered from onSave
 * subscribers, to a binary file. Each scene load reported by the SceneController either starts
 * fresh, restoring checkpoint 0 and saving at once, or, after Load, restores the saved checkpoint.
 * Awake keeps the SceneController disabled until Start has waited one frame, and the first
 * instance owns the file system provider's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Helper.Utilities;
using System;
using UnityEngine;

public sealed class GameDataManager : MonoBehaviour
{
    private static GameDataManager _instance;

    [System.Serializable]
    public class Data
    {
        private string m_scene;
        private int m_checkpoint;
        private Hashtable m_additionalData;

        public Data() { }
        public Data(string scene, int checkpoint)
        {
            m_scene = scene;
            m_checkpoint = checkpoint;
            m_additionalData = new Hashtable();
        }

        public string scene
        {
            get
            {
                return m_scene;
            }
        }
        public int checkpoint
        {
            get
            {
                return m_checkpoint;
            }
        }
        public Hashtable additionalData
        {
            get
            {
                return m_additionalData;
            }
        }

        public override string ToString()
        {
            string str = "Data :";
            str += "\n\t- Scene : " + m_scene;
            str += "\n\t- Checkpoint : " + m_checkpoint;
            str += "\n\t- Additionnal Data :";
            foreach(DictionaryEntry d in m_additionalData)
            {
                str += "\n\t\t-" + d.Key + " : " + d.Value;
            }
            return str;
        }
    }


    public event Action<Data> onSave;
    public event Action<Data> onLoad;

    [SerializeField]
    private SceneController m_sceneController;

    /// <summary>
    /// -1 means no checkpoint should be restored after recovering; fresh scene loads set it to 0.
    /// </summary>
    private int m_currentCheckpointID = -1;
    private string m_currentSceneName = "";
    /// <summary>
    /// Set by Load so that the next tracked scene load restores the saved checkpoint instead of
    /// starting fresh.
    /// </summary>
    private bool m_recovering = false;

    public const string m_dataPath = "gdata.bytes";

    /// <summary>
    /// When true, onSave handlers and the file write run on a new thread rather than the caller's
    /// thread.
    /// </summary>
    public bool allowMultipleThreading = true;

    public List<string> scenesIgnoreSave = new List<string>();

    public static GameDataManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameDataManager>();
            }
            if (_instance == null)
            {
                Debug.LogError("GamedataManager is called before Persistant is loaded.");
            }
            return _instance;
        }
    }


    private void Reset()
    {
        m_sceneController = FindObjectOfType<SceneController>();
    }
    
    private void Awake()
    {
        if (_instance != null)
        {
            // Only this component is destroyed, not its GameObject.
            Destroy(this);
            return;
        }
        _instance = this;

        m_sceneController.enabled = false;
        FileSystemProvider.instance.Initialize();
    }

    private void OnDestroy()
    {
        if(_instance != this)
        {
            return;
        }

        // Only the instance that registered itself shuts down the file system provider.
        FileSystemProvider.instance.Deinitialize();
    }

    IEnumerator Start()
    {
        yield return null;
        m_sceneController.enabled = true;
    }

    void OnEnable()
    {
        if (m_sceneController)
        {
            m_sceneController.AfterSceneLoad += OnSceneLoaded;
        }
    }
    
    void OnDisable()
    {
        if (m_sceneController)
        {
            m_sceneController.AfterSceneLoad -= OnSceneLoaded;
        }
    }

    public void SetCheckpointID(int id, string sceneName)
    {
        m_currentCheckpointID = id;
        m_currentSceneName = sceneName;
        
        Save();
    }

    public void ForceSave()
    {
        Save();
    }
    
    private void Save()
    {
        UIDebug.WriteLine("Save scene '" + m_currentSceneName + "'", true);
        if (allowMultipleThreading)
        {
            Thread t = new Thread(new ThreadStart(ExecuteSave));
            t.Start();
        }
        else
        {
            ExecuteSave();
        }
    }

    private void ExecuteSave()
    {
        // A new Data on each save gives subscribers an empty table, so their Add calls do not
        // collide with earlier saves.
        var data = new Data(m_currentSceneName, m_currentCheckpointID);
        if (onSave != null)
        {
            onSave(data);
        }

        FileSystemProvider.instance.WriteFile(m_dataPath, DataManager.ToBinaryData(data));
    }

    public bool HasSave()
    {
        DataManager.LoadBinaryData(FileSystemProvider.instance.ReadFile(m_dataPath), out GameDataManager.Data data);
        // A save counts only if it deserializes with a scene name; a checkpoint of -1 still
        // counts.
        return data != null && data.checkpoint >= -1 && !string.IsNullOrEmpty(data.scene);
    }

    public void Load()
    {
        DataManager.LoadBinaryData(FileSystemProvider.instance.ReadFile(m_dataPath), out GameDataManager.Data data);
        m_currentSceneName = data.scene;
        m_currentCheckpointID = data.checkpoint;
        // State and the recovery flag are set before onLoad and the scene load, so OnSceneLoaded
        // sees them when the scene arrives.
        m_recovering = true;

        if (onLoad != null)
        {
            onLoad(data);
        }
        m_sceneController.FadeAndLoadScene(m_currentSceneName);
    }

    private void OnSceneLoaded(string sceneName)
    {
        // Ignored scenes neither save nor clear the recovery flag, so a pending restore waits for
        // the next tracked scene.
        if(scenesIgnoreSave.Contains(sceneName))
        {
            return;
        }

        if (!m_recovering)
        {
            // Fresh entry: checkpoint 0 of any loaded scene is restored and the save records this
            // scene at checkpoint 0.
            DefaultSceneLoading();
            m_currentCheckpointID = 0;
            m_currentSceneName = sceneName;
            Save();
        }
        else
        {
            if (m_currentCheckpointID != -1)
            {
                // First find checkpoints in the scene
                var levelCheckpoints = FindObjectsOfType<Checkpoint>();

                // Then call them if needed
                foreach (Checkpoint c in levelCheckpoints)
                {
                    // Additive loading can leave other scenes' checkpoints alive, so only those in
                    // the scene just loaded are matched; the first match is restored.
                    if (c.gameObject.scene.name != sceneName)
                    {
                        continue;
                    }
                    if (c.id == m_currentCheckpointID)
                    {
                        c.Restore();
                        break;
                    }
                }
            }
            m_recovering = false;
        }
    }

    private void DefaultSceneLoading()
    {
        // Searches every loaded scene and restores the first checkpoint found with id 0.
        var levelCheckpoints = FindObjectsOfType<Checkpoint>();

        // Then call them if needed
        foreach (Checkpoint c in levelCheckpoints)
        {
            if (c.id == 0)
            {
                c.Restore();
                break;
            }
        }
    }
}
