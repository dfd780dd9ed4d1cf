// Stand-in for Unity's UnityEngine.Random: pseudo-random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Generator = new System.Random();

        // A float between min and max.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)s_Generator.NextDouble();
        }

        // Int range excludes max; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return minInclusive + s_Generator.Next(maxExclusive - minInclusive);
            if (minInclusive > maxExclusive) return minInclusive - s_Generator.Next(minInclusive - maxExclusive);
            return minInclusive;
        }

        // A uniform point inside the ball of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
