// Stand-in for Unity's UnityEngine.GameObject: hierarchy, active state, tags, layers, components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed partial class GameObject : Object {
        internal readonly List<Component> componentes = new List<Component>();
        internal bool ativo = true, persistente, asset;
        Transform _transform;

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any integer is accepted here, whereas Unity allows only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            asset = EngineHost.criandoAsset;
            bool rect = components.Any(t => typeof(Transform).IsAssignableFrom(t));
            _transform = (Transform)Activator.CreateInstance(rect ? components.First(t => typeof(Transform).IsAssignableFrom(t)) : typeof(Transform), true);
            _transform.gameObject = this;
            componentes.Add(_transform);
            if (!asset) EngineHost.objetos.Add(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public bool activeSelf { get { return ativo; } }
        public bool activeInHierarchy {
            get { return ativo && !destruido && (_transform.parent is null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (ativo == value) return;
            bool antes = activeInHierarchy;
            if (!value) {
                if (antes) EngineHost.Desativar(this);
                ativo = false;
            } else {
                ativo = true;
                if (activeInHierarchy) EngineHost.Ativar(this);
            }
        }

        public SceneManagement.Scene scene {
            get { return asset ? default : transform.root.gameObject.persistente ? new SceneManagement.Scene("DontDestroyOnLoad", -1) : SceneManagement.SceneManager.GetActiveScene(); }
        }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false; Unity also logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform novo) {
                Transform velho = _transform;
                novo.gameObject = this;
                novo.Copiar(velho);
                componentes[componentes.IndexOf(velho)] = novo;
                _transform = novo;
                return novo;
            }
            c.gameObject = this;
            componentes.Add(c);
            if (activeInHierarchy && !EngineHost.carregando) EngineHost.Acordar(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in componentes) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { return componentes.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return componentes.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var lista = new List<T>();
            Coletar(this, includeInactive, lista);
            return lista.ToArray();
        }
        static void Coletar<T>(GameObject go, bool inativos, List<T> lista) {
            if (!inativos && !go.activeInHierarchy) return;
            lista.AddRange(go.componentes.OfType<T>());
            foreach (Transform filho in go._transform.filhos) Coletar(filho.gameObject, inativos, lista);
        }
        /// <summary>
        /// Inactive objects are searched too, whereas Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = _transform; !(t is null); t = t.parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool recebido = false;
            foreach (Component c in componentes.ToArray())
                if (c is MonoBehaviour mb && Mensagens.Chamar(mb, methodName, value)) recebido = true;
            if (!recebido && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string name) {
            if (name.Contains("/")) {
                string[] partes = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject raiz in Raizes())
                    if (raiz.name == partes[0]) {
                        Transform t = raiz.transform.Find(partes[1]);
                        if (t && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return EngineHost.objetos.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return EngineHost.objetos.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
        }
        internal static IEnumerable<GameObject> Raizes() {
            return EngineHost.objetos.Where(g => g && g.transform.parent is null).ToArray();
        }
    }
}
