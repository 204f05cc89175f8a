// Stand-in for Unity's old Input Manager (UnityEngine.Input): no device feeds it, so it reads as idle.
namespace UnityEngine {
    public static class Input {
        public static Vector3 mousePosition { get; set; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
