// Stand-in for UnityEngine.Random (Unity engine): one seeded generator shared by the game; float Range includes max, int Range excludes it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Generator = new System.Random();

        /// <summary>
        /// Seeds a System.Random, so any given seed yields a different sequence of numbers than
        /// Unity's own generator gives for that seed.
        /// </summary>
        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)(s_Generator.Next(0x1000001) / (double)0x1000000); }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return Mathf.LerpUnclamped(minInclusive, maxInclusive, value);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return s_Generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return s_Generator.Next(maxExclusive, minInclusive) + 1;
            }
            return minInclusive;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do
                {
                    p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }
    }
}
