/*
 * Switches the GameCamera to a chosen follow mode while a trigger is occupied. On enter it stores
 * the camera's current mode and parameters, and on exit it passes them back to SetMode. The camera
 * is found by polling after start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCameraTriggerEvent : TriggerEvent
{
    public GameCamera.Mode mode;
    public Transform target;
    public Transform t1;
    public Transform t2;

    private GameCamera.Mode m_modeWhenEntered;
    private object[] m_parametersWhenEntered;
    private GameCamera m_camera;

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
        if (m_camera != null)
        {
            m_modeWhenEntered = m_camera.mode;
            m_parametersWhenEntered = m_camera.GetCurrentParameters();

            // FollowPlayer, Immobile and Fix take no transforms; FollowPoint uses target and
            // Middle uses t1 and t2, so only those fields matter for those modes.
            switch (mode)
            {
                case GameCamera.Mode.FollowPlayer:
                    m_camera.SetMode(mode);
                    break;

                case GameCamera.Mode.Immobile:
                    m_camera.SetMode(mode);
                    break;

                case GameCamera.Mode.Fix:
                    m_camera.SetMode(mode);
                    break;

                case GameCamera.Mode.FollowPoint:
                    m_camera.SetMode(mode, target);
                    break;

                case GameCamera.Mode.Middle:
                    m_camera.SetMode(mode, t1, t2);
                    break;
            }
        }
    }

    public override void OnCustomTriggerExit()
    {
        if (m_camera != null)
        {
            // Reapplies the mode and parameters stored by the most recent enter.
            m_camera.SetMode(m_modeWhenEntered, m_parametersWhenEntered);
        }
    }
}
