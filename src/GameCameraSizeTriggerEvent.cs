/*
 * Changes the GameCamera's size behaviour while a trigger is occupied and puts it back on exit.
 * Enter stores the camera's current size mode, parameters and attenuation, then applies either a
 * fixed target size or a keep-these-transforms-visible setup clamped between minSize and maxSize.
 * Exit reapplies the stored values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCameraSizeTriggerEvent : TriggerEvent
{
    public GameCamera.SizeMode mode;

    [Header("Manual Settings")]
    public float targetSize = 20;

    [Header("Keep Objects Visible Settings")]
    public Transform[] transforms;
    public float additionalSize = 2;
    public float minSize = 5;
    public float maxSize = 20;

    public bool overrideAttenuation;
    [ConditionalHide("overrideAttenuation", hideInInspector = true)]
    public float attenuation = 2;

    private GameCamera.SizeMode m_modeWhenEntered;
    private object[] m_parametersWhenEntered;
    private float m_attenuationWhenEntered;
    private GameCamera m_camera;

    /// <summary>
    /// Polls once per frame until a GameCamera exists; an enter before then does nothing.
    /// </summary>
    private IEnumerator Start()
    {
        while(m_camera == null)
        {
            m_camera = FindObjectOfType<GameCamera>();
            yield return null;
        }
    }

    public override void OnCustomTriggerEnter()
    {
        Debug.Log("Camera trigger enter", this);
        if (m_camera != null)
        {
            m_modeWhenEntered = m_camera.sizeMode;
            m_parametersWhenEntered = m_camera.GetCurrentSizeParameters();
            m_attenuationWhenEntered = m_camera.sizeAttunation;

            if (overrideAttenuation)
            {
                m_camera.sizeAttunation = attenuation;
            }

            // Any other mode leaves the size mode unchanged, though the attenuation override still
            // applies.
            switch (mode)
            {
                case GameCamera.SizeMode.Manual:
                    m_camera.SetSizeMode(mode, targetSize);
                    break;

                case GameCamera.SizeMode.KeepObjectsVisible:
                    m_camera.SetSizeMode(mode, transforms, additionalSize, minSize, maxSize);
                    break;
            }
        }
    }

    public override void OnCustomTriggerExit()
    {
        Debug.Log("Camera trigger Exit", this);
        // The stored parameters stay null until an enter has found a camera, so an exit without a
        // matching enter leaves the camera alone.
        if (m_camera != null && m_parametersWhenEntered != null)
        {
            m_camera.SetSizeMode(m_modeWhenEntered, m_parametersWhenEntered);
            m_camera.sizeAttunation = m_attenuationWhenEntered;
        }
    }
}
