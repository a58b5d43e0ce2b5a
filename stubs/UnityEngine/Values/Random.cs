// Stand-in for Unity's Random (no engine here): seeded and deterministic, default seed 0
namespace UnityEngine
{
    public static class Random
    {
        static int currentSeed;
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }

        public static int seed { get => currentSeed; set => InitState(value); }

        // In [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
