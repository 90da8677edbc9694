/*
 * Saves the global tags and counters of FictionGlobalObjects into the save data's additional
 * table, and on load clears that state and rebuilds it from the stored arrays.
 */
using System.Collections.Generic;
using FictionEngine.Engine;
using UnityEngine;

public class FictionGlobalObjectsData : GameData
{
    private void Awake()
    {
        var gob = FictionGlobalObjects.instance;
    }

    protected override void OnSaveData(GameDataManager.Data data)
    {
        // Write only numerical data
        int[] tags = FictionGlobalObjects.instance.GetTags();
        Dictionary<int, int> counters = FictionGlobalObjects.instance.GetCounters();

        // Hashtable.Add throws on an existing key, which is why ExecuteSave creates a new Data for
        // each save.
        data.additionalData.Add("Tags", tags);
        data.additionalData.Add("Counters", counters);
    }

    protected override void OnLoadData(GameDataManager.Data data)
    {
        FictionGlobalObjects.instance.Clear();
        // A missing key gives null from the Hashtable indexer, and a wrong type gives null from
        // 'as', so in both cases that part is skipped.
        int[] tags = data.additionalData["Tags"] as int[];
        if (tags != null && tags.Length > 0)
        {
            FictionGlobalObjects.instance.AddTags(tags);
        }

        Dictionary<int, int> counters = data.additionalData["Counters"] as Dictionary<int, int>;
        if (counters != null)
        {
            foreach (var c in counters)
            {
                FictionGlobalObjects.instance.UpdateCounter(c.Key, c.Value, false, '=');
            }
        }
    }
}
