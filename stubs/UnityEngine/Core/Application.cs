// Stand-in for Unity's UnityEngine.Application: paths beside the build output, quit and URLs only logged.
using System;
using System.IO;

namespace UnityEngine {
    public enum SystemLanguage { English, Portuguese, ChineseSimplified, ChineseTraditional, Russian, Japanese, Spanish, French, Dutch, Hungarian, Unknown }

    public static class Application {
        public static string persistentDataPath {
            get {
                string p = Environment.GetEnvironmentVariable("JOGO_DADOS");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "dados");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static void Quit() {
            Debug.Log("Application.Quit");
            EngineHost.RequestQuit();
        }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }
}
