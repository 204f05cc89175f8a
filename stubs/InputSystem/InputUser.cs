// Stand-in for the Input System's users (UnityEngine.InputSystem.Users InputUser, InputUserChange, InputUserPairingOptions): device pairing and the unpaired-device notice.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem.Users {
    public enum InputUserChange { ControlsChanged }
    public enum InputUserPairingOptions { None, UnpairCurrentDevicesFromUser }

    public class InputUser {
        static readonly List<InputUser> usuarios = new List<InputUser>();
        public readonly List<InputDevice> pairedDevices = new List<InputDevice>();

        public static event Action<InputUser, InputUserChange, InputDevice> onChange;
        public static event Action<InputControl, InputEventPtr> onUnpairedDeviceUsed;
        public static int listenForUnpairedDeviceActivity { get; set; }

        public static InputControlList<InputDevice> GetUnpairedInputDevices() {
            var l = new InputControlList<InputDevice>();
            l.AddRange(InputSystem.devices.Where(d => !usuarios.Any(u => u.pairedDevices.Contains(d))));
            return l;
        }

        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user, InputUserPairingOptions options) {
            if (options == InputUserPairingOptions.UnpairCurrentDevicesFromUser) user.pairedDevices.Clear();
            if (!user.pairedDevices.Contains(device)) user.pairedDevices.Add(device);
            // Unity reports a pairing with the DevicePaired change, and with DeviceUnpaired for
            // each device it drops. This stub raises ControlsChanged, the only change it defines.
            onChange?.Invoke(user, InputUserChange.ControlsChanged, device);
            return user;
        }

        internal static InputUser Criar() {
            var u = new InputUser();
            usuarios.Add(u);
            return u;
        }

        internal void Remover() {
            pairedDevices.Clear();
            usuarios.Remove(this);
        }

        internal static void Avisar(InputUser user) { onChange?.Invoke(user, InputUserChange.ControlsChanged, null); }

        // Input from a device no user has, while someone listens for it.
        internal static void NotarUso(InputControl control) {
            if (listenForUnpairedDeviceActivity > 0 && !usuarios.Any(u => u.pairedDevices.Contains(control.device)))
                onUnpairedDeviceUsed?.Invoke(control, default);
        }
    }
}
