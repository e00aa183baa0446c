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

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
