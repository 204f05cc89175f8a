// Stand-in for Unity's UnityEngine.PlayerPrefs: real, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, string> valores;
        static string arquivo;

        static Dictionary<string, string> Valores {
            get {
                if (valores != null) return valores;
                arquivo = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                valores = File.Exists(arquivo)
                    ? File.ReadAllLines(arquivo).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
                return valores;
            }
        }

        internal static void Recarregar() { valores = null; }
        static void Gravar() { File.WriteAllLines(arquivo, Valores.Select(p => p.Key + "\t" + p.Value)); }
        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity writes to disk only on Save or
        /// on quit.
        /// </summary>
        static void Definir(string key, string valor) { Valores[key] = valor; Gravar(); }

        public static bool HasKey(string key) { return Valores.ContainsKey(key); }
        public static void SetInt(string key, int value) { Definir(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Definir(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Values are stored as untyped text, so GetInt can read a key written by SetFloat, while
        /// Unity returns the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) {
            return Valores.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f) {
            return Valores.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "") { return Valores.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void DeleteAll() { Valores.Clear(); Gravar(); }
    }
}
