// Stand-in for UnityEngine.Random (Unity engine maths, computed for real; deterministic xorshift128).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            public int s0;
            public int s1;
            public int s2;
            public int s3;
        }

        public const int DefaultSeed = 0x5EED;

        static State s_state = MakeState(DefaultSeed);

        static State MakeState(int seed)
        {
            unchecked
            {
                State st;
                st.s0 = seed;
                st.s1 = st.s0 * 1812433253 + 1;
                st.s2 = st.s1 * 1812433253 + 1;
                st.s3 = st.s2 * 1812433253 + 1;
                if ((st.s0 | st.s1 | st.s2 | st.s3) == 0) st.s3 = 1;
                return st;
            }
        }

        public static void InitState(int seed) { s_state = MakeState(seed); }
        internal static void ResetStandIn() { s_state = MakeState(DefaultSeed); }

        public static State state
        {
            get => s_state;
            set => s_state = value;
        }

        static uint NextUInt()
        {
            unchecked
            {
                uint t = (uint)s_state.s0;
                t ^= t << 11;
                uint s3 = (uint)s_state.s3;
                s_state.s0 = s_state.s1;
                s_state.s1 = s_state.s2;
                s_state.s2 = s_state.s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                s_state.s3 = (int)s3;
                return s3;
            }
        }

        public static float value => (NextUInt() & 0x7FFFFFu) / 8388607f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            long span = (long)maxExclusive - minInclusive;
            long r = NextUInt() % Math.Abs(span);
            return (int)(span > 0 ? minInclusive + r : minInclusive - r);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = value * 2f - 1f;
                float angle = value * 2f * Mathf.PI;
                float r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
    }
}
