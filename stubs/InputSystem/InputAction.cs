// Stand-in for the Input System's actions (UnityEngine.InputSystem InputAction, InputActionMap, InputActionAsset, InputActionProperty): named actions that raise started/performed/canceled when the host simulates input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem {
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction {
        public string name { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        // Its control on each device it may use.
        public List<InputControl> controls => (actionMap?.asset?.devices ?? InputSystem.devices).Select(d => d[name]).ToList();
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null) { this.name = name; }

        public void Enable() { enabled = true; }
        public void Disable() { enabled = false; }

        // For the host and tests: input on this action (a press is Started then Performed, a release Canceled;
        // a value action passes its Vector2/float/bool). The device defaults to the first one the action may use.
        // Unpaired-device activity is reported first; a disabled action, or a device not paired to the
        // action's player, raises nothing.
        public void Simulate(InputActionPhase phase, object value = null, InputDevice device = null) {
            List<InputDevice> permitidos = actionMap?.asset?.devices;
            device ??= permitidos != null && permitidos.Count > 0 ? permitidos[0] : InputSystem.devices[0];
            InputUser.NotarUso(device[name]);
            permitidos = actionMap?.asset?.devices;
            if (!enabled || permitidos != null && !permitidos.Contains(device)) return;
            var ctx = new CallbackContext(this, phase, value, device[name]);
            (phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed
                : phase == InputActionPhase.Canceled ? canceled : null)?.Invoke(ctx);
        }

        public struct CallbackContext {
            readonly object valor;
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public InputControl control { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            internal CallbackContext(InputAction action, InputActionPhase phase, object valor, InputControl control) {
                this.action = action;
                this.phase = phase;
                this.valor = valor;
                this.control = control;
            }

            public T ReadValue<T>() { return valor is T v ? v : default; }
        }
    }

    public class InputActionMap {
        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public readonly List<InputAction> actions = new List<InputAction>();
        public List<InputControlScheme> controlSchemes => asset.controlSchemes;

        public InputActionMap(string name) { this.name = name; }

        public InputAction AddAction(string name) {
            var a = new InputAction(name) { actionMap = this };
            actions.Add(a);
            return a;
        }

        public InputAction FindAction(string actionNameOrId) {
            return actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
        }

        public void Enable() { foreach (InputAction a in actions) a.Enable(); }
        public void Disable() { foreach (InputAction a in actions) a.Disable(); }
    }

    public class InputActionAsset : Object {
        public readonly List<InputActionMap> actionMaps = new List<InputActionMap>();
        public readonly List<InputControlScheme> controlSchemes = new List<InputControlScheme>();
        // Devices the actions listen to (the paired devices of the PlayerInput using it); null: all.
        public List<InputDevice> devices;

        public InputActionMap AddActionMap(string name) {
            var m = new InputActionMap(name) { asset = this };
            actionMaps.Add(m);
            return m;
        }

        public void AddControlScheme(string name, params string[] deviceLayouts) {
            controlSchemes.Add(new InputControlScheme(name, deviceLayouts));
        }

        public InputActionMap FindActionMap(string nameOrId) {
            return actionMaps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
        }

        // "Map/Action" or an action name searched in every map.
        public InputAction FindAction(string actionNameOrId) {
            int barra = actionNameOrId.IndexOf('/');
            if (barra >= 0) return FindActionMap(actionNameOrId.Substring(0, barra))?.FindAction(actionNameOrId.Substring(barra + 1));
            foreach (InputActionMap m in actionMaps) if (m.FindAction(actionNameOrId) is InputAction a) return a;
            return null;
        }

        // A copy for another player (maps and actions, not their listeners), as PlayerInput makes.
        internal InputActionAsset Copiar() {
            var c = new InputActionAsset { name = name };
            c.controlSchemes.AddRange(controlSchemes);
            foreach (InputActionMap m in actionMaps) {
                InputActionMap n = c.AddActionMap(m.name);
                foreach (InputAction a in m.actions) n.AddAction(a.name);
            }
            return c;
        }
    }

    public struct InputActionProperty {
        public InputAction action { get; }
        public InputActionProperty(InputAction action) { this.action = action; }
    }
}
