/*
 * Each frame puts the shaken transform at the parent's position plus a fresh random offset within
 * shakeAmount, so offsets never accumulate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shake : MonoBehaviour
{
    public Transform transformParent;
    public Transform transformToShake;
    public float shakeAmount;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transformToShake.position = transformParent.position + Random.insideUnitSphere*shakeAmount;
    }
}
