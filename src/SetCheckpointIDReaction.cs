/*
 * Records a checkpoint id, together with the name of this object's scene, in the GameDataManager.
 */
using UnityEngine;

public class SetCheckpointIDReaction : Reaction
{
    public int id;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // Looked up on every reaction; without a manager, nothing is recorded.
        GameDataManager gameDataManager = FindObjectOfType<GameDataManager>();
        if (gameDataManager)
        {
            gameDataManager.SetCheckpointID(id, gameObject.scene.name);
        }
    }
}
