// Part of the engine stand-in: the world loop that plays Unity's player (frames, fixed steps, lifecycle
// messages in Unity's order, destruction, scenes, prefabs, world reset). The host and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static partial class EngineHost {
        public const float PassoQuadro = 1f / 60f;
        internal static readonly List<GameObject> objetos = new List<GameObject>();
        static readonly List<(Object obj, float quando)> destruicoes = new List<(Object, float)>();
        internal static readonly Dictionary<string, (int indice, Action construtor)> cenas = new Dictionary<string, (int, Action)>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool carregando, criandoAsset;
        internal static string cenaPendente;
        internal static int geracao;

        public static event Action FixedStep;
        public static event Action AfterUpdate;
        public static event Action WorldReset;
        public static event Action QuitRequested;

        public static void RegisterScene(string name, int buildIndex, Action builder) { cenas[name] = (buildIndex, builder); }
        public static void RegisterPrefab(string path, GameObject prefab) { prefabs[path] = prefab; }

        // Builds an asset (a prefab): objects made inside are not in the world and get no messages.
        public static GameObject Prefab(string path, Func<GameObject> build) {
            bool antes = criandoAsset;
            criandoAsset = true;
            try { return prefabs[path] = build(); } finally { criandoAsset = antes; }
        }

        internal static void RequestQuit() { QuitRequested?.Invoke(); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
        public static void RunSeconds(float segundos) {
            float fim = Time.unscaledTime + segundos - PassoQuadro / 2;
            while (Time.unscaledTime < fim) RunFrame();
        }

        static IEnumerable<Behaviour> Vivos() {
            foreach (GameObject go in objetos.ToArray()) {
                if (!go || !go.activeInHierarchy) continue;
                foreach (Component c in go.componentes.ToArray())
                    if (c is Behaviour b && b && b.acordado && b.enabled && go.activeInHierarchy) yield return b;
            }
        }

        static void Enviar(string mensagem) {
            foreach (Behaviour b in Vivos()) if (b.iniciado) Mensagens.Chamar(b, mensagem, null);
        }

        static void Iniciar() {
            foreach (Behaviour b in Vivos())
                if (!b.iniciado) { b.iniciado = true; Mensagens.Chamar(b, "Start", null); }
        }

        public static void RunFrame() {
            Time.Avancar();
            Iniciar();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.emPassoFixo = true;
                Enviar("FixedUpdate");
                FixedStep?.Invoke();
                Time.emPassoFixo = false;
            }
            Enviar("Update");
            // Invoke fires whether the script is enabled and its object active or not, as in Unity.
            foreach (GameObject go in objetos.ToArray())
                foreach (MonoBehaviour mb in go.componentes.OfType<MonoBehaviour>().ToArray())
                    if (mb && mb.invocacoes.Count > 0) mb.ExecutarInvocacoes();
            Rotinas(0);
            AfterUpdate?.Invoke();
            Enviar("LateUpdate");
            Rotinas(1);
            // Destroyed objects are removed only after the WaitForEndOfFrame coroutines have run,
            // whereas Unity finishes destruction before rendering, so those coroutines can still
            // see an object here that Unity would already have removed.
            ProcessarDestruicoes();
            if (cenaPendente != null) { string c = cenaPendente; cenaPendente = null; CarregarCena(c); }
            Time.frameCount++;
        }

        static void Rotinas(int f) {
            foreach (GameObject go in objetos.ToArray())
                foreach (Component c in go.componentes.ToArray())
                    if (c is MonoBehaviour mb && mb.rotinas.Count > 0)
                        foreach (Coroutine r in mb.rotinas.ToArray())
                            if (r.Pronta(f)) r.Avancar();
        }

        internal static void Acordar(Component c) {
            if (c.acordado || c.gameObject.asset) return;
            c.acordado = true;
            if (!(c is Behaviour b)) return;
            Mensagens.Chamar(b, "Awake", null);
            if (b && b.enabled && b.gameObject.activeInHierarchy) Habilitar(b);
        }

        internal static void Habilitar(Behaviour b) {
            if (b.habilitadoChamado) return;
            b.habilitadoChamado = true;
            Mensagens.Chamar(b, "OnEnable", null);
        }

        internal static void Desabilitar(Behaviour b) {
            if (!b.habilitadoChamado) return;
            b.habilitadoChamado = false;
            Mensagens.Chamar(b, "OnDisable", null);
        }

        static IEnumerable<GameObject> Arvore(GameObject go) {
            yield return go;
            foreach (Transform f in go.transform.filhos.ToArray())
                foreach (GameObject g in Arvore(f.gameObject)) yield return g;
        }

        // A GameObject became active in the hierarchy: Awake what never woke, OnEnable the enabled ones.
        internal static void Ativar(GameObject raiz) {
            if (carregando || raiz.asset) return;
            foreach (GameObject go in Arvore(raiz).ToArray()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.componentes.ToArray()) {
                    if (!c.acordado) Acordar(c);
                    else if (c is Behaviour b && b.enabled) Habilitar(b);
                }
            }
        }

        internal static void Desativar(GameObject raiz) {
            foreach (GameObject go in Arvore(raiz).ToArray())
                foreach (Component c in go.componentes.ToArray())
                    if (c is Behaviour b) {
                        Desabilitar(b);
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
        }

        internal static void AgendarDestruicao(Object obj, float t) {
            destruicoes.Add((obj, Time.time + t));
        }

        static void ProcessarDestruicoes() {
            foreach (var d in destruicoes.ToArray())
                if (d.quando <= Time.time + 1e-5f) { destruicoes.Remove(d); if (d.obj) DestruirAgora(d.obj); }
        }

        internal static void DestruirAgora(Object obj) {
            if (obj is GameObject go) {
                if (go.activeInHierarchy && !go.asset) Desativar(go);
                foreach (GameObject g in Arvore(go).Reverse().ToArray()) {
                    foreach (Component c in g.componentes.ToArray()) Finalizar(c);
                    g.destruido = true;
                    objetos.Remove(g);
                }
                go.transform.parent?.filhos.Remove(go.transform);
            } else if (obj is Component c) {
                // Destroying a Transform is silently ignored here, while Unity refuses it and logs
                // an error.
                if (c is Transform) return;
                if (c is Behaviour b) Desabilitar(b);
                Finalizar(c);
                c.gameObject.componentes.Remove(c);
            } else {
                obj.destruido = true;
            }
        }

        static void Finalizar(Component c) {
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
            if (c is Behaviour b && c.acordado) Mensagens.Chamar(b, "OnDestroy", null);
            c.destruido = true;
        }

        internal static void CarregarCena(string nome) {
            if (!cenas.TryGetValue(nome, out var cena)) { Debug.LogError("Scene '" + nome + "' is not registered"); return; }
            foreach (GameObject raiz in GameObject.Raizes()) if (!raiz.persistente) DestruirAgora(raiz);
            SceneManagement.SceneManager.ativa = new SceneManagement.Scene(nome, cena.indice);
            Debug.Log("Scene loaded: " + nome);
            Construir(cena.construtor);
            // As in Unity, what Awake destroyed while the scene loaded (copies of persistent managers) is gone before any Start.
            ProcessarDestruicoes();
        }

        // Runs a builder with Awake deferred (as a scene's serialized fields are set before Awake), then wakes its objects in order.
        public static void Construir(Action builder) {
            int inicio = objetos.Count;
            bool antes = carregando;
            carregando = true;
            try { builder(); } catch (Exception e) { Debug.LogException(e); } finally { carregando = antes; }
            if (antes) return;
            foreach (GameObject go in objetos.Skip(inicio).ToArray())
                if (go && go.activeInHierarchy)
                    foreach (Component c in go.componentes.ToArray()) if (!c.acordado && c.gameObject.activeInHierarchy) Acordar(c);
        }

        public static void LoadScene(string nome) { CarregarCena(nome); }

        public static void ResetWorld() {
            foreach (GameObject raiz in GameObject.Raizes()) DestruirAgora(raiz);
            objetos.Clear();
            destruicoes.Clear();
            cenaPendente = null;
            geracao++;
            Time.Zerar();
            PlayerPrefs.Recarregar();
            WorldReset?.Invoke();
        }
    }
}
