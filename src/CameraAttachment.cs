/*
 * Parents this object to the main camera, calls Reset on its transform and pushes it forward to
 * one unit short of the far clip plane. Awake tries at once; Start waits frame by frame until a
 * main camera exists, then attaches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraAttachment : MonoBehaviour
{
    protected virtual void Awake()
    {
        Attach();
    }

    protected virtual IEnumerator Start()
    {
        while(Camera.main == false)
        {
            yield return null;
        }

        Attach();
    }

    private void Attach()
    {
        if(Camera.main)
        {
            transform.SetParent(Camera.main.transform);
            transform.Reset();
            transform.position += transform.forward * (Camera.main.farClipPlane - 1);
        }
    }
}
