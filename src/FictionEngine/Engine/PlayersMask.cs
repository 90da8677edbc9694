/*
 * Represents a set of up to 32 players as the bits of an int, with a BitArray built from that int
 * for indexed lookups. Every change to value rebuilds the array so the two stay in step. A value
 * of -1 (all bits set) means every player, and 0 means none.
 */
using ProtoBuf;
using System;
using System.Collections;

namespace FictionEngine.Engine
{
    [Serializable]
    [ProtoContract]
    public sealed class PlayersMask : ICloneable
    {
        private int m_value;
        private BitArray m_array;


        public PlayersMask()
        {
            m_value = -1;
            // The default of -1 sets all 32 bits, so every player is included.
            m_array = new BitArray(new int[] { value });
        }

        public PlayersMask(PlayersMask other)
        {
            this.value = other.value;
            m_array = new BitArray(new int[] { m_value });
        }


        [ProtoMember(1)]
        public int value
        {
            get
            {
                return m_value;
            }
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    m_array = new BitArray(new int[] { m_value });
                }
            }
        }


        public object Clone()
        {
            return new PlayersMask(this);
        }

        public bool AffectPlayer(int player)
        {
            // Player -1 always matches. Player 3 is affected when bit 3 is set, for example with
            // value 8. Players 32 and above never match.
            return player == -1 || (player < 32 && m_array[player]);
        }

        public bool Nothing()
        {
            return value == 0;
        }

        public bool Everything()
        {
            return value == -1;
        }

        public override string ToString()
        {
            string s = string.Empty;

            bool everyPlayer = true;
            // Lists the set bits one-based: value 5 gives "Player 1, Player 3". All 32 bits set
            // gives "All", and no bits set gives "None".
            for (int i = 0; i < m_array.Length; i++)
            {
                if (m_array[i])
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        s += ", ";
                    }
                    s += "Player " + (i + 1);
                }
                else
                {
                    everyPlayer = false;
                }
            }

            if (everyPlayer)
            {
                s = "All";
            }

            if (s == string.Empty)
            {
                s = "None";
            }

            return s;
        }
    }
}
