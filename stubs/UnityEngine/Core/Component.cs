// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components on a GameObject, messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public partial class Component : Object {
        internal bool acordado;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            gameObject.SendMessage(methodName, value, options);
        }
    }

    public partial class Behaviour : Component {
        bool _enabled = true;
        internal bool habilitadoChamado, iniciado;

        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                if (!acordado || gameObject is null || !gameObject.activeInHierarchy || gameObject.asset) return;
                if (value) EngineHost.Habilitar(this); else EngineHost.Desabilitar(this);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour {
        internal readonly List<Coroutine> rotinas = new List<Coroutine>();
        internal readonly List<Invocacao> invocacoes = new List<Invocacao>();

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            rotinas.Add(c);
            c.Avancar();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Mensagens.Metodo(GetType(), methodName, 0).Invoke(this, null)); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine((IEnumerator)Mensagens.Metodo(GetType(), methodName, 1).Invoke(this, new[] { value })); }
        public void StopCoroutine(Coroutine routine) { routine?.Parar(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in rotinas.ToArray()) if (c.raiz == routine) c.Parar(); }
        /// <summary>
        /// Matches by the name taken from the iterator's type, so this also stops coroutines
        /// started from an IEnumerator, whereas Unity's string form stops only coroutines started
        /// by name.
        /// </summary>
        public void StopCoroutine(string methodName) { foreach (Coroutine c in rotinas.ToArray()) if (c.metodo == methodName) c.Parar(); }
        public void StopAllCoroutines() { foreach (Coroutine c in rotinas.ToArray()) c.Parar(); }

        public void Invoke(string methodName, float time) { invocacoes.Add(new Invocacao { metodo = methodName, quando = Time.time + time, repetir = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            invocacoes.Add(new Invocacao { metodo = methodName, quando = Time.time + time, repetir = repeatRate });
        }
        public void CancelInvoke() { invocacoes.Clear(); }
        public void CancelInvoke(string methodName) { invocacoes.RemoveAll(i => i.metodo == methodName); }
        public bool IsInvoking() { return invocacoes.Count > 0; }
        public bool IsInvoking(string methodName) { return invocacoes.Any(i => i.metodo == methodName); }

        internal void ExecutarInvocacoes() {
            foreach (Invocacao i in invocacoes.ToArray()) {
                if (i.quando > Time.time || !invocacoes.Contains(i)) continue;
                // A repeat rate of zero or less makes InvokeRepeating fire only once here, whereas
                // Unity rejects such a rate with an exception.
                if (i.repetir > 0) i.quando += i.repetir; else invocacoes.Remove(i);
                Mensagens.Chamar(this, i.metodo, null);
                if (destruido) return;
            }
        }
    }

    internal class Invocacao { public string metodo; public float quando, repetir; }
}
