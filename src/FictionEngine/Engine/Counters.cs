/*
 * Keeps integer counters keyed by hash in a dictionary, each with its own rule for staying in
 * range. AddCounter creates a counter once and ignores later declarations of the same key.
 * UpdateCounter applies an arithmetic operator to an existing counter, or creates the counter if
 * it is missing. When valueIsCounter is set, the passed value is treated as another counter's hash
 * and that counter's current value is used instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine
{
    public class Counters
    {
        private Dictionary<int, CounterBehavior> m_counters;


        public Counters()
        {
            m_counters = new Dictionary<int, CounterBehavior>();
        }


        public void AddCounter(int hash, int value, bool valueIsCounter, char behavior = 'n', int min = 0, int max = 0)
        {
            if (m_counters.ContainsKey(hash))
            {
                Debug.LogWarning("The key " + hash + " is already used to declare a counter." +
                    "Choose another key to declare a new counter.");
                return;
            }

            // Here the value is a counter key, and a missing counter yields 0.
            if (valueIsCounter)
            {
                value = GetValueOf(value);
            }

            m_counters.Add(hash, new CounterBehavior(value, behavior, min, max));
        }

        public void UpdateCounter(int hash, int value, bool valueIsCounter, char operatorToUse = '+')
        {
            if (valueIsCounter)
            {
                value = GetValueOf(value);
            }

            if (!m_counters.ContainsKey(hash))
            {
                // A missing counter is created with the raw value, so the operator is ignored and
                // the behavior is 'n' with no bounds: updating absent key 5 with '-' and 3 stores
                // 3, not -3.
                AddCounter(hash, value, false);
            }
            else
            {
                m_counters[hash].SetValue(value, operatorToUse);
            }
        }

        public void RemoveCounter(int hash)
        {
            if (m_counters.ContainsKey(hash))
            {
                m_counters.Remove(hash);
            }
        }

        public bool GetCountervalue(int hash, out int value)
        {
            // On a miss the value is -1, but callers must rely on the return value, since -1 is
            // also a valid counter value.
            value = -1;
            if (!m_counters.ContainsKey(hash))
            {
                return false;
            }

            value = m_counters[hash].value;
            return true;
        }

        public Dictionary<int, float> GetAllCounters()
        {
            // Values are widened to float in a new dictionary, so changing the result does not
            // affect the counters.
            Dictionary<int, float> result = new Dictionary<int, float>();
            foreach (var entry in m_counters)
            {
                result.Add(entry.Key, entry.Value.value);
            }
            return result;
        }

        private int GetValueOf(int value)
        {
            return m_counters.ContainsKey(value) ? m_counters[value].value : 0;
        }


        private class CounterBehavior
        {
            public CounterBehavior(int value, char behavior, int min, int max)
            {
                this.value = value;
                this.behavior = behavior;
                this.min = min;
                this.max = max;
            }


            public int value { get; set; }

            public char behavior { get; set; }

            public int min { get; set; }

            public int max { get; set; }


            public void SetValue(int value, char operatorToUse)
            {
                switch (operatorToUse)
                {
                    case '+': this.value += value; break;
                    case '-': this.value -= value; break;
                    case '*': this.value *= value; break;
                    // Division by zero is skipped and leaves the value unchanged, and integer
                    // division truncates toward zero. Any unknown operator also leaves the value
                    // as is, but the bounds are still applied.
                    case '÷': if (value != 0) this.value /= value; break;
                    case '=': this.value = value; break;
                }

                ApplyBehavior();
            }

            private void ApplyBehavior()
            {
                switch (behavior)
                {
                    // 'c' clamps to [min, max]. Any behavior other than 'c' or 'l' leaves the
                    // value unbounded.
                    case 'c':
                        value = Mathf.Clamp(value, min, max);
                        break;
                    case 'l':
                        if (value < min)
                        {
                            // Wraps below min to the top: with min 0 and max 9, -1 becomes 9 - (0
                            // - 0) = 9 and -2 becomes 8. Only one wrap is done, so -12 becomes -2
                            // and stays out of range.
                            value = max - (min - (value + 1));
                        }
                        else if (value > max)
                        {
                            // Wraps above max to the bottom: with min 0 and max 9, 10 becomes 0 +
                            // (10 - 1 - 9) = 0 and 11 becomes 1.
                            value = min + (value - 1 - max);
                        }
                        break;
                }
            }
        }
    }
}
