// Stand-in for Unity's UnityEngine.SceneManagement and AsyncOperation: scenes are the builders the host registers.
using System.Linq;

namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        internal string cena;
        internal int quadros;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager {
        internal static Scene ativa;
        public static Scene GetActiveScene() { return ativa; }

        static string Nome(int indice) { return EngineHost.cenas.First(c => c.Value.indice == indice).Key; }

        // As in Unity, the load happens at the end of the current frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { EngineHost.cenaPendente = sceneName; }
        /// <summary>
        /// Like the string overload, this drops mode, so in this stub an Additive load is queued
        /// just like a Single one, unlike Unity, which keeps the open scenes for Additive.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(Nome(sceneBuildIndex)); }

        // Progress climbs to 0.9 over a few frames and stays there until allowSceneActivation.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            var op = new AsyncOperation { cena = sceneName };
            int geracao = EngineHost.geracao;
            EngineHost.AfterUpdate += Avancar;
            void Avancar() {
                if (geracao != EngineHost.geracao) { EngineHost.AfterUpdate -= Avancar; return; }
                if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); return; }
                if (!op.allowSceneActivation) return;
                EngineHost.AfterUpdate -= Avancar;
                EngineHost.cenaPendente = op.cena;
                op.progress = 1f;
                op.isDone = true;
            }
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(Nome(sceneBuildIndex), mode); }
    }
}
