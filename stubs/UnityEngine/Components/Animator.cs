// Stand-in for Unity's Animator and AnimatorStateInfo: keeps its parameters and sends the animation events the scene builders declare.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct AnimatorStateInfo {
        internal string estado;
        public bool IsName(string name) { return estado == name; }
    }

    public class Animator : Behaviour {
        public float speed = 1f;
        // Asset data: (parameter, method, delay). Copies of the object share the clip's events.
        List<(string parametro, string metodo, float atraso)> eventos = new List<(string, string, float)>();
        [NonSerialized] List<(string metodo, float falta)> pendentes = new List<(string, float)>();
        [NonSerialized] Dictionary<string, float> parametros = new Dictionary<string, float>();
        // No state machine: the current state is named after the last trigger set or bool turned true, and
        // it ends when its last event has been sent (a state without events lasts until the next one).
        [NonSerialized] string estado = "";
        [NonSerialized] float restaEstado;

        // For the scene builders: when `parameter` is set (a trigger, or a bool turned true), `method` is sent
        // to this GameObject after `delay` seconds of animation time (game time times speed).
        public void AddEvent(string parameter, string method, float delay) { eventos.Add((parameter, method, delay)); }

        // A trigger into another state interrupts the current clip: its events not yet sent are dropped.
        public void SetTrigger(string name) {
            if (name != estado) pendentes.Clear();
            Acionar(name);
        }
        public void SetBool(string name, bool value) {
            if (value && !GetBool(name)) Acionar(name);
            else parametros[name] = value ? 1f : 0f;
        }
        public void SetFloat(string name, float value) { parametros[name] = value; }
        public bool GetBool(string name) { return parametros.TryGetValue(name, out float v) && v != 0f; }
        public float GetFloat(string name) { return parametros.TryGetValue(name, out float v) ? v : 0f; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { estado = estado }; }

        void Acionar(string name) {
            parametros[name] = 1f;
            estado = name;
            restaEstado = float.PositiveInfinity;
            foreach (var e in eventos)
                if (e.parametro == name) {
                    pendentes.Add((e.metodo, e.atraso));
                    restaEstado = float.IsPositiveInfinity(restaEstado) ? e.atraso : Math.Max(restaEstado, e.atraso);
                }
        }

        void Update() {
            float dt = Time.deltaTime * speed;
            restaEstado -= dt;
            foreach (var p in pendentes.ToArray()) {
                pendentes.Remove(p);
                if (p.falta - dt > 0f) pendentes.Add((p.metodo, p.falta - dt));
                else gameObject.SendMessage(p.metodo, null, SendMessageOptions.DontRequireReceiver);
                if (!this || !isActiveAndEnabled) return;
            }
            if (restaEstado <= 0f) estado = "";
        }

        // Unity rebinds a disabled animator: parameters, state and playing clips start over.
        void OnDisable() {
            pendentes.Clear();
            parametros.Clear();
            estado = "";
        }
    }
}
