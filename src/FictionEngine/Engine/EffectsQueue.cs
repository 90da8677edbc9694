/*
 * Holds effects whose play is delayed, each with a countdown of turns. AddEffect registers an
 * effect, or restarts the countdown from its delayed value if the same instance is already
 * waiting. Each Update call decrements every countdown, then plays and drops the effects that
 * reach zero.
 */
using FictionEngine.Engine.Effects;
using System.Collections.Generic;

namespace FictionEngine.Engine
{
    public class EffectsQueue
    {
        private List<Info> m_infos;


        public EffectsQueue()
        {
            m_infos = new List<Info>();
        }


        public void AddEffect(Effect effect)
        {
            bool found = false;
            for (int i = 0; i < m_infos.Count; i++)
            {
                if (m_infos[i].effect == effect)
                {
                    m_infos[i].turnsLeft = effect.delayed;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                m_infos.Add(new Info(effect, effect.delayed));
            }
        }

        public void Update()
        {
            // Iterating backward keeps RemoveAt from skipping entries. Play(true) bypasses the
            // delay, so the effect is not queued again.
            for (int i = m_infos.Count - 1; i >= 0; i--)
            {
                m_infos[i].turnsLeft -= 1;
                if (m_infos[i].turnsLeft <= 0)
                {
                    m_infos[i].effect.Play(true);
                    m_infos.RemoveAt(i);
                }
            }
        }


        private class Info
        {
            public Info(Effect effect, byte turnsLeft)
            {
                this.effect = effect;
                this.turnsLeft = turnsLeft;
            }


            public Effect effect { get; set; }
            public byte turnsLeft { get; set; }
        }
    }
}
