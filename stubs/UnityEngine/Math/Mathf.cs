// Stand-in for Unity's UnityEngine.Mathf: float maths helpers.
using System;

namespace UnityEngine {
    public static class Mathf {
        public const float PI = MathF.PI, Epsilon = float.Epsilon;
        public const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Acos(float f) => MathF.Acos(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Floor(float f) => MathF.Floor(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;

        // Critically damped spring over Time.deltaTime, as Unity's SmoothDamp (no speed limit).
        public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime) {
            float dt = Time.deltaTime, omega = 2f / Max(0.0001f, smoothTime), k = omega * dt;
            float e = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float change = current - target, temp = (velocity + omega * change) * dt;
            velocity = (velocity - omega * temp) * e;
            float output = target + (change + temp) * e;
            if (target - current > 0f == output > target) {
                output = target;
                velocity = 0f;
            }
            return output;
        }
    }
}
