// Stand-in for the Input System's UnityEngine.InputSystem.LowLevel.InputEventPtr: passed along with unpaired-device activity, carries nothing.
namespace UnityEngine.InputSystem.LowLevel {
    public struct InputEventPtr {}
}
