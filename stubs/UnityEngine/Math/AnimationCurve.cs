// Stand-in for UnityEngine.AnimationCurve and UnityEngine.Keyframe (Unity engine maths, computed for real).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        Keyframe[] m_Keys;

        Keyframe[] m_keys
        {
            get => m_Keys ?? (m_Keys = new Keyframe[0]);
            set => m_Keys = value;
        }

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_keys.Clone();
            set
            {
                var list = new List<Keyframe>(value ?? new Keyframe[0]);
                StableSortByTime(list);
                m_keys = list.ToArray();
            }
        }

        public int length => m_keys.Length;

        public Keyframe this[int index] => m_keys[index];

        static void StableSortByTime(List<Keyframe> list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                Keyframe k = list[i];
                int j = i - 1;
                while (j >= 0 && list[j].time > k.time) { list[j + 1] = list[j]; j--; }
                list[j + 1] = k;
            }
        }

        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_keys.Length && m_keys[index].time < key.time) index++;
            if (index < m_keys.Length && m_keys[index].time == key.time) return -1;
            var list = new List<Keyframe>(m_keys);
            list.Insert(index, key);
            m_keys = list.ToArray();
            return index;
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        public void RemoveKey(int index)
        {
            var list = new List<Keyframe>(m_keys);
            list.RemoveAt(index);
            m_keys = list.ToArray();
        }

        public int MoveKey(int index, Keyframe key)
        {
            // If another key already sits at key.time, AddKey returns -1 after the removal, so the
            // curve ends up one key shorter; Unity's MoveKey instead keeps the moved key, at the
            // old key's time.
            RemoveKey(index);
            int i = AddKey(key);
            return i;
        }

        // Cubic Hermite interpolation between neighbouring keys; clamped outside the key range.
        public float Evaluate(float time)
        {
            // Unity's Evaluate follows preWrapMode, postWrapMode and weighted tangents; this stub
            // has none of these, so outside the key range it always returns the first or last
            // key's value, which Unity does only under its default clamping modes.
            int n = m_keys.Length;
            if (n == 0) return 0f;
            if (time <= m_keys[0].time || n == 1) return m_keys[0].value;
            if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
            int i = 0;
            while (i < n - 2 && time >= m_keys[i + 1].time) i++;
            Keyframe k0 = m_keys[i], k1 = m_keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other.m_keys.Length != m_keys.Length) return false;
            for (int i = 0; i < m_keys.Length; i++) if (!m_keys[i].Equals(other.m_keys[i])) return false;
            return true;
        }

        public override bool Equals(object o) => Equals(o as AnimationCurve);
        public override int GetHashCode()
        {
            int h = 17;
            foreach (var k in m_keys) h = h * 31 + k.GetHashCode();
            return h;
        }
    }
}
