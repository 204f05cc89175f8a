// Stand-in for Unity's UnityEngine.Random: one seedable generator shared by the game.
namespace UnityEngine {
    public static class Random {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);
        // [0, 1], both ends included as in Unity.
        public static float value => rng.Next(16777217) / 16777216f;
        public static float Range(float min, float max) => min + (max - min) * value;
        // max excluded; when max < min the result lies in (max, min].
        public static int Range(int min, int max) => min <= max ? (int)rng.NextInt64(min, max) : (int)rng.NextInt64(max + 1L, min + 1L);
    }
}
