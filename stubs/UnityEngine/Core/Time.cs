// Stand-in for Unity's UnityEngine.Time: game time advanced by the world loop at a fixed frame step.
namespace UnityEngine {
    public static class Time {
        static float _deltaTime;
        internal static bool emPassoFixo;
        public static float time { get; private set; }
        public static float deltaTime { get { return emPassoFixo ? fixedDeltaTime * timeScale : _deltaTime; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here this is the stepped unscaled game time, unlike Unity, where it is real wall-clock
        /// time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Avancar() {
            unscaledDeltaTime = EngineHost.PassoQuadro;
            unscaledTime += unscaledDeltaTime;
            _deltaTime = unscaledDeltaTime * timeScale;
            time += _deltaTime;
        }

        internal static void Zerar() {
            time = unscaledTime = unscaledDeltaTime = _deltaTime = fixedTime = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }
}
