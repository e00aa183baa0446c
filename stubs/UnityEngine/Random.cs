// Stand-in for UnityEngine's Random (the engine is absent here): a seeded generator so runs repeat; Engine.Reset reseeds with 0.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        /// <summary>Reseeds the generator (Unity API; the stand-in starts from seed 0).</summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>An int in [min, max) (min when max &lt;= min), as Unity's integer Range.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>A float in [min, max] (inclusive), as Unity's float Range.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>A float in [0, 1] inclusive.</summary>
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
    }
}
