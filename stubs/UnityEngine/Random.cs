// Stand-in for Unity's UnityEngine.Random, written for this project (Unity is not available here).
// Backed by System.Random; InitState(seed) makes runs repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        // In [0, 1], both ends included like Unity.
        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded; min when both are equal; swapped when min > max.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive >= minInclusive ? s_Rng.Next(minInclusive, maxExclusive) : s_Rng.Next(maxExclusive, minInclusive);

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

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sqr = p.sqrMagnitude;
                    if (sqr > 1e-4f) return p / Mathf.Sqrt(sqr);
                }
            }
        }
    }
}
