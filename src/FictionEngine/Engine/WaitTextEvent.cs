/*
 * Holds the reveal for a number of seconds, raising Pause(true) when it starts and Pause(false)
 * when the time is up. The seconds are parsed with the invariant culture, so '0.5' reads the same
 * under any locale.
 */
using UnityEngine;

namespace FictionEngine.Engine
{
    public class WaitTextEvent : TextEvent
    {
        private float m_timer;
        private float m_time;

        protected override void SpecificInit(string[] parameters)
        {
            m_timer = 0;
            m_time = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        protected override void Start()
        {
            displayer.Pause(true);
        }

        protected override void SpecificUpdate()
        {
            m_timer += Time.deltaTime;
            if (m_timer >= m_time)
            {
                displayer.Pause(false);
                done = true;
            }
        }
    }
}
