/*
 * Fires enter and exit events from the distance to the Player-tagged object rather than from
 * colliders. Entry happens within enterDistance and exit at or beyond exitDistance, so with enter
 * 2 and exit 3 the state does not flicker between 2 and 3 units.
 */
using UnityEngine;

public class PlayerTrigger : BaseTrigger
{
    [Header("Settings")]
    public float enterDistance = 2;
    public float exitDistance = 2;

    private Transform m_player;

    private bool m_active;

    private void Awake()
    {
        m_player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void Update()
    {
        float distance = Vector3.Distance(m_player.position, transform.position);
        if (!m_active)
        {
            if (distance <= enterDistance)
            {
                TriggerEnterEvent();
                m_active = true;
            }
        }
        else
        {
            if (distance >= exitDistance)
            {
                TriggerExitEvent();
                m_active = false;
            }
        }
    }
}
