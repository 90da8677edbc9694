/*
 * Throws a pooled projectile from a hand toward a target, defaulting to the current player, and
 * plays a random clip from the list.
 */
using UnityEngine;

public class ThrowStonesBehavior : StateBehavior
{
    const string m_prefab = "Stone";
    public Transform target;
    public Transform throwingHand;
    public float strength = 10f;
    public AudioClip[] audioClips;
    [Range(0f, 1f)]
    public float throwStoneVolume = 1f;

    void Awake()
    {
        if(this.target == null)
        {
            this.target = PlayerController.currentPlayer.transform;
        }
    }

    public void Throw()
    {
        if(this.target == null) return;
        
        GameObject stone = Helper.Utilities.ObjectsPooler.instance.Instantiate(m_prefab);
        Rigidbody rb = stone.GetComponentInChildren<Rigidbody>();

        // Spawns one unit ahead of the hand along this object's forward.
        stone.transform.position = this.throwingHand.position + this.transform.forward;

        Vector3 direction = this.target.position - this.throwingHand.position;
        // The direction is not normalized, so the impulse grows with distance. A target 5 units
        // away with strength 10 gets an impulse of magnitude 50.
        rb.AddForce(direction * strength, ForceMode.Impulse);
        // The int Random.Range excludes its upper bound, so any clip index can be picked.
        // audioClips needs at least one entry.
        AudioManager.instance.PlaySoundGlobal(audioClips[Random.Range(0, audioClips.Length)], AudioManager.SFX, false, 0f, 0f, throwStoneVolume);
    }
}
