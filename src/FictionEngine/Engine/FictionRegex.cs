/*
 * Replaces every <...> span in a string with the output of the resolver whose type matches the
 * span's second space-separated token. The resolvers are created once, on the first Substitute
 * call, from all FictionMatchResolver subclasses that AppUtility finds.
 */
using System.Text.RegularExpressions;
using System;
using FictionEngine.Engine.MatchResolvers;

using Helper.Utilities;

namespace FictionEngine.Engine
{
    public static class FictionRegex
    {
        private static string s_pattern = "<[^>]+>";

        private static bool s_initialized = false;
        private static MatchEvaluator s_evaluator;
        private static FictionMatchResolver[] s_resolvers;

        private static void Init()
        {
            if (s_evaluator == null)
                s_evaluator = new MatchEvaluator(Apply);

            if (s_resolvers == null)
                s_resolvers = AppUtility.GetSubClassInstancesOf<FictionMatchResolver>(new string[] { "FictionEngine.Engine", "Assembly-CSharp" });

            s_initialized = true;
        }

        public static string Substitute(string input)
        {
            if (!s_initialized)
                Init();

            return Regex.Replace(input, s_pattern, s_evaluator);
        }

        /// <summary>
        /// A &lt;...&gt; text whose second token is an integer is a placeholder; any other tag is
        /// kept as it is. Resolvers get the whole token array and the first matching type wins;
        /// with no match the span is removed.
        /// </summary>
        private static string Apply(Match match)
        {
            string[] tokens = match.Value.Split(' ', '>');
            int type;
            if (!int.TryParse(tokens[1], out type))
                return match.Value;

            for (int i = 0; i < s_resolvers.Length; i++)
            {
                if (type == s_resolvers[i].type)
                    return s_resolvers[i].Resolve(tokens);
            }

            return string.Empty;
        }
    }
}
