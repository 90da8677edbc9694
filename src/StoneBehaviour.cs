/*
 * Holds the Crowd a stone targets, assignable in the Inspector.
 */
using UnityEngine;

public class StoneBehaviour : MonoBehaviour
{
    public Crowd targetingCrowd;

    public void ThrowToVillager()
    {
    
    }
  
}
