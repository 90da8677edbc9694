/*
 * Shifts a camera-attached object by a fraction of the GameCamera's per-frame movement to create a
 * parallax layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraParallax : CameraAttachment 
{
    private GameCamera m_camera;

    [Range(0.0f, 1.0f)]
    public float speedFactor = 0.5f;
  
    protected override void Awake()
    {
        base.Awake();
        m_camera = FindObjectOfType<GameCamera>();
    }

    protected override IEnumerator Start()
    {
        // The base attach coroutine runs on its own, so attaching and finding GameCamera wait
        // independently.
        StartCoroutine(base.Start());

        while(!m_camera)
        {
            m_camera = FindObjectOfType<GameCamera>();
            yield return null;
        }
    }

    public void LateUpdate()
    {
        if (!m_camera)
            return;
        // deltaMovement is old minus new position. If the camera moves +2 on x, it reads -2, so a
        // factor of 0.5 shifts this object by -1.
        transform.position += m_camera.deltaMovement * speedFactor;
    } 
}
