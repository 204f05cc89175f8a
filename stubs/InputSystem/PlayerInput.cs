// Stand-in for the Input System's PlayerInput: a player's own copy of the actions, its user and paired devices, its control scheme and current map, and the action events wired as in the inspector.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem {
    public class PlayerInput : MonoBehaviour {
        static readonly List<PlayerInput> ativos = new List<PlayerInput>();
        public static IReadOnlyList<PlayerInput> all => ativos;

        public InputActionAsset actions;
        public string defaultControlScheme, defaultActionMap;
        public List<ActionEvent> actionEvents = new List<ActionEvent>();

        public InputUser user { get; private set; }
        public string currentControlScheme { get; private set; }
        public InputActionMap currentActionMap { get; private set; }

        // For scene builders: wire a method to an action ("Action" or "Map/Action"), called on started, performed and canceled.
        public void Bind(string action, Action<InputAction.CallbackContext> method) {
            actionEvents.Add(new ActionEvent { actionName = action, method = method });
        }

        public static PlayerInput FindFirstPairedToDevice(InputDevice device) {
            return ativos.FirstOrDefault(p => p.user.pairedDevices.Contains(device));
        }

        void OnEnable() {
            // Each player gets its own copy of shared actions, so one player's input does not reach another.
            if (ativos.Any(p => p.actions == actions)) actions = actions.Copiar();
            ativos.Add(this);
            user = InputUser.Criar();
            actions.devices = user.pairedDevices;
            // The default scheme first, then the others, on free devices, else on devices others use.
            var esquemas = actions.controlSchemes.OrderBy(s => s.name != defaultControlScheme).ToList();
            foreach (IEnumerable<InputDevice> livres in new[] { InputUser.GetUnpairedInputDevices(), InputSystem.devices }) {
                InputControlScheme.MatchResult r = default;
                InputControlScheme esquema = esquemas.FirstOrDefault(s => !(r = s.PickDevicesFrom(livres)).hasMissingRequiredDevices);
                if (esquema.name == null) continue;
                user.pairedDevices.AddRange(r.devices);
                currentControlScheme = esquema.name;
                break;
            }
            foreach (InputAction a in actions.actionMaps.SelectMany(m => m.actions)) {
                a.started += Encaminhar;
                a.performed += Encaminhar;
                a.canceled += Encaminhar;
            }
            SwitchCurrentActionMap(currentActionMap?.name ?? defaultActionMap ?? actions.actionMaps[0].name);
        }

        // As Unity: the actions stay as they are (the first player shares the UI's asset) and listen to every device again.
        void OnDisable() {
            ativos.Remove(this);
            actions.devices = null;
            foreach (InputAction a in actions.actionMaps.SelectMany(m => m.actions)) {
                a.started -= Encaminhar;
                a.performed -= Encaminhar;
                a.canceled -= Encaminhar;
            }
            user.Remover();
        }

        public void SwitchCurrentActionMap(string mapNameOrId) {
            currentActionMap?.Disable();
            currentActionMap = actions.FindActionMap(mapNameOrId);
            if (ativos.Contains(this)) currentActionMap?.Enable();
        }

        // Pairs the user with these devices only and takes the scheme that supports them.
        public void SwitchCurrentControlScheme(params InputDevice[] devices) {
            user.pairedDevices.Clear();
            user.pairedDevices.AddRange(devices);
            currentControlScheme = actions.controlSchemes.FirstOrDefault(s => devices.All(s.SupportsDevice)).name;
            InputUser.Avisar(user);
        }

        void Encaminhar(InputAction.CallbackContext ctx) {
            string completo = ctx.action.actionMap.name + "/" + ctx.action.name;
            foreach (ActionEvent e in actionEvents.ToArray())
                if (string.Equals(e.actionName, ctx.action.name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(e.actionName, completo, StringComparison.OrdinalIgnoreCase))
                    e.method(ctx);
        }

        // An action's wired method; Instantiate points it at the copy's component.
        public class ActionEvent {
            public string actionName;
            public Action<InputAction.CallbackContext> method;
        }
    }
}
