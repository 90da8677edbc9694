using System;
using UnityEngine;

namespace Helper.Serialization
{
    /// <summary>
    /// A color that the binary formatter can write, as the engine settings hold it.
    /// </summary>
    [Serializable]
    public class SerializableColor
    {
        private float m_r, m_g, m_b, m_a;

        public SerializableColor(Color color)
        {
            m_r = color.r;
            m_g = color.g;
            m_b = color.b;
            m_a = color.a;
        }

        public Color color
        {
            get { return new Color(m_r, m_g, m_b, m_a); }
        }
    }
}
