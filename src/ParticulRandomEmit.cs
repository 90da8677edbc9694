/*
 * Waits a random time drawn from randomTime, emits one particle, optionally plays a random clip at
 * a random pitch, raises OnEmit, and then draws a new wait.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticulRandomEmit : MonoBehaviour
{
    public ParticleSystem particleSystem;
    public Vector2 randomTime;
    private float timer;
    public AudioClip[] EmitSounds;
    public Vector2 randomPitch = Vector3.one;
    public AudioSource source;
    public UnityEvent OnEmit;
    // Use this for initialization
    void Awake()
    {
        timer = Random.Range(randomTime.x, randomTime.y);
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            // A fresh delay is drawn on every emit, so each interval is independent of the last.
            timer = Random.Range(randomTime.x, randomTime.y);
            particleSystem.Emit(1);
            if(EmitSounds!=null && EmitSounds.Length > 0)
            {
                source.pitch = Random.Range(randomPitch.x, randomPitch.y);
                // The integer Random.Range excludes its upper bound, so the index always falls
                // within 0..Length-1.
                source.PlayOneShot(EmitSounds[Random.Range(0, EmitSounds.Length)]);
            }
            OnEmit.Invoke();
        }
    }
}
