/*
 * Remembers the Kite inside this trigger and, when a "Kite"-tagged object leaves, moves that
 * object to the world origin.
 */
using UnityEngine;

public class KiteColliders : MonoBehaviour
{
    Kite kite;


    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Kite")
        {
            kite = col.gameObject.GetComponent<Kite>();
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Kite")
        {
            kite = null;
            col.gameObject.GetComponent<Kite>().transform.position = Vector3.zero;
        }
    }
}
