// Stand-in for the Input System's devices and control schemes (UnityEngine.InputSystem InputControl, InputDevice, InputSystem, InputControlScheme, InputControlList): plain objects named by layout ("Keyboard", "Mouse", "Gamepad").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem {
    public class InputControl {
        public InputDevice device { get; protected set; }
        public string name { get; protected set; }
        internal InputControl(InputDevice device, string name) { this.device = device; this.name = name; }
        protected InputControl() {}
    }

    // A device's controls stand one for each action, named after it: device["Join"] is the control the join action reads.
    public class InputDevice : InputControl {
        readonly Dictionary<string, InputControl> controles = new Dictionary<string, InputControl>();
        public string layout { get; }
        public InputDevice(string layout) { this.layout = layout; device = this; name = layout; }
        public InputControl this[string path] => controles.TryGetValue(path, out InputControl c) ? c : controles[path] = new InputControl(this, path);
        public override string ToString() { return layout; }
    }

    // The connected devices: a keyboard and a mouse, and what the host adds (InputSystem.AddDevice("Gamepad")).
    public static class InputSystem {
        public static readonly List<InputDevice> devices = new List<InputDevice>();

        static InputSystem() {
            Padrao();
            EngineHost.WorldReset += Padrao;
        }

        static void Padrao() {
            devices.Clear();
            AddDevice("Keyboard");
            AddDevice("Mouse");
        }

        public static InputDevice AddDevice(string layout) {
            var d = new InputDevice(layout);
            devices.Add(d);
            return d;
        }
    }

    public class InputControlList<T> : List<T> where T : InputControl {
        public T[] ToArray(bool dispose) { return ToArray(); }
    }

    // A scheme requires one device of each of its layouts.
    public struct InputControlScheme {
        readonly string[] layouts;
        public string name { get; }

        public InputControlScheme(string name, params string[] deviceLayouts) {
            this.name = name;
            layouts = deviceLayouts;
        }

        public bool SupportsDevice(InputDevice device) {
            return layouts != null && layouts.Contains(device.layout);
        }

        public MatchResult PickDevicesFrom(IEnumerable<InputDevice> devices, InputDevice favorDevice = null) {
            var r = new MatchResult { devices = new InputControlList<InputDevice>() };
            foreach (string l in layouts ?? new string[0]) {
                InputDevice d = favorDevice?.layout == l ? favorDevice : devices.FirstOrDefault(x => x.layout == l);
                if (d == null) r.hasMissingRequiredDevices = true;
                else r.devices.Add(d);
            }
            return r;
        }

        public struct MatchResult : IDisposable {
            public bool hasMissingRequiredDevices;
            public InputControlList<InputDevice> devices;
            public void Dispose() {}
        }
    }
}
