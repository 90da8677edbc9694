/*
 * Records the current values of the listed exposed mixer parameters into an AudioMixersProperties
 * asset at Start, and after every scene load clears those parameters so the mixers fall back to
 * their snapshot values.
 */
using UnityEngine;

public class SnapshotReseter : MonoBehaviour
{

    bool saved;
    AudioMixersProperties AMP;
    // Use this for initialization
    void Start()
    {
        SaveAll();
        SceneController.instance.AfterSceneLoad += AfterSceneLoad;
    }

    private void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SaveAll()
    {
        saved = true;
        AMP = Resources.Load<AudioMixersProperties>(AudioMixersProperties.resourcePath);
        for (int i = 0; i < AMP.mixersNames.Count; i++)
        {
            // Values are rebuilt from scratch, so values[a] lines up with properties[a] for each
            // mixer entry.
            AMP.mixersNames[i].values.Clear();
            for (int a = 0; a < AMP.mixersNames[i].properties.Count; a++)
            {
                float value;
                AMP.mixersNames[i].mixer.GetFloat(AMP.mixersNames[i].properties[a], out value);
                AMP.mixersNames[i].values.Add(value);
            }
        }
    }

    public void ResetAll()
    {
        // Nothing happens until SaveAll has loaded AMP.
        if (!saved)
            return;
        for (int i = 0; i < AMP.mixersNames.Count; i++)
        {
            for (int a = 0; a < AMP.mixersNames[i].properties.Count; a++)
            {
                // The saved values are not written back here; each parameter is only released.
                AMP.mixersNames[i].mixer.ClearFloat(AMP.mixersNames[i].properties[a]);
            }
        }

    }

    void AfterSceneLoad(string sceneName)
    {
        ResetAll();
    }
}
