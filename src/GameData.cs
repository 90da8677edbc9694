/*
 * Base for components that add to the save: while enabled, it subscribes OnSaveData and OnLoadData
 * to the GameDataManager in the scene. If no manager exists when it is enabled, it never receives
 * either call.
 */
using UnityEngine;

public abstract class GameData : MonoBehaviour
{
    private void OnEnable()
    {
        GameDataManager gm = FindObjectOfType<GameDataManager>();
        if(gm)
        {
            gm.onSave += OnSaveData;
            gm.onLoad += OnLoadData;
        }
    }
    private void OnDisable()
    {
        GameDataManager gm = FindObjectOfType<GameDataManager>();
        if (gm)
        {
            gm.onSave -= OnSaveData;
            gm.onLoad -= OnLoadData;
        }
    }

    protected abstract void OnSaveData(GameDataManager.Data data);
    protected abstract void OnLoadData(GameDataManager.Data data);
}
