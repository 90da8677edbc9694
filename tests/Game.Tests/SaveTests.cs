/*
 * Checks the save round trip. Each test gets its own temp folder, passed to Host.Reset and deleted
 * in Dispose. The constructor registers a "Level" scene whose builder makes checkpoints 0 and 2,
 * each recording its id in m_restored when restored, plus an FSM whose CHECKPOINT and LOAD global
 * events run SetCheckpointID with id 2 and LoadLastSave. WaitForSave polls the data file until it
 * decodes with the wanted checkpoint number, for up to 5 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FictionEngine.Engine;
using Frankenstein.PlayMaker.Actions;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J2: checkpoints are saved to gdata.bytes and a load goes back to that scene and checkpoint.
public class SaveTests : IDisposable
{
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid());
    /// <summary>
    /// Ids in the order their toRestore events fired. The list is cleared before the load, so only
    /// the load's restore is seen.
    /// </summary>
    readonly List<int> m_restored = new List<int>();
    PlayMakerFSM m_fsm;

    public SaveTests()
    {
        Host.Reset(m_folder);
        Scenes.Register();
        Host.RegisterScene("Level", () =>
        {
            foreach (int id in new[] { 0, 2 })
            {
                var checkpoint = new GameObject("Checkpoint " + id).AddComponent<Checkpoint>();
                checkpoint.id = id;
                checkpoint.toRestore = new UnityEngine.Events.UnityEvent();
                checkpoint.toRestore.AddListener(() => m_restored.Add(id));
            }
            // Reassigned each time Level is built, so after a load m_fsm refers to the newest FSM.
            m_fsm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
            m_fsm.AddState("Idle");
            m_fsm.AddState("Checkpoint", new SetCheckpointID { id = 2 });
            m_fsm.AddState("Load", new LoadLastSave());
            m_fsm.AddGlobalTransition("CHECKPOINT", "Checkpoint");
            m_fsm.AddGlobalTransition("LOAD", "Load");
        });
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    /// <summary>
    /// Each poll reads GameDataManager.m_dataPath through FileSystemProvider and decodes it. This
    /// waits out saves written after a short delay, and returns the last decoded data.
    /// </summary>
    GameDataManager.Data WaitForSave(int checkpoint)
    {
        GameDataManager.Data data = null;
        Host.RunUntil(() =>
        {
            Helper.Utilities.DataManager.LoadBinaryData(Helper.Utilities.FileSystemProvider.instance.ReadFile(GameDataManager.m_dataPath), out data);
            return data != null && data.checkpoint == checkpoint;
        }, 5f);
        return data;
    }

    [Fact]
    public void ACheckpointIsSavedAndLoadingRestoresItsSceneCheckpointAndGlobalObjects()
    {
        Host.LoadScene(Scenes.First);
        Host.Run(1.5f);
        Assert.Equal(Scenes.First, WaitForSave(0).scene);

        SceneController.instance.FadeAndLoadScene("Level");
        Host.Run(3f);
        Assert.Equal(new[] { 0 }, m_restored);
        Assert.Equal("Level", WaitForSave(0).scene);

        // Tag 5 and counter 9 are set before the checkpoint so the save holds them. They are
        // cleared after it so the load must bring them back.
        FictionGlobalObjects.instance.AddTags(new[] { 5 });
        FictionGlobalObjects.instance.UpdateCounter(9, 3, false, '=');
        m_fsm.SendEvent("CHECKPOINT");
        Host.Step();
        // SetCheckpointID's id 2 is the checkpoint number the save must now carry.
        Assert.Equal("Level", WaitForSave(2).scene);
        Assert.True(File.Exists(Path.Combine(m_folder, "gdata.bytes")));
        Assert.True(GameDataManager.instance.HasSave());

        FictionGlobalObjects.instance.ClearAllTagsAndCounters();
        m_restored.Clear();
        m_fsm.SendEvent("LOAD");
        Host.Run(3f);
        Assert.Equal(new[] { 2 }, m_restored);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { 5 }, FictionGlobalObjects.instance.GetTags());
        Assert.Equal(3, FictionGlobalObjects.instance.GetCounters()[9]);
        Assert.Empty(Host.Errors);
    }
}
