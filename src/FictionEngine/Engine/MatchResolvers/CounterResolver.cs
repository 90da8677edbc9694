/*
 * Resolves "counter" placeholders to the current story's counter value by hashing the third token,
 * so Story.current must be set.
 */
using FictionEngine.Engine;
using UnityEngine;

namespace FictionEngine.Engine.MatchResolvers
{
    public class CounterResolver : FictionMatchResolver
    {
        public CounterResolver()
        {
            m_type = Animator.StringToHash("counter");
        }

        public override string Resolve(string[] parameters)
        {
            return Story.current.GetCounterValue(Animator.StringToHash(parameters[2])).ToString();
        }
    }
}
