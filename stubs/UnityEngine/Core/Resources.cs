// Stand-in for Unity's UnityEngine.Resources and TextAsset: text from the copied Resources folder, prefabs the host
// registers, and a blank placeholder named after the path for art and sound (missing art).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class TextAsset : Object {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    public static class Resources {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type tipo) {
            if (EngineHost.prefabs.TryGetValue(path, out GameObject prefab) && tipo.IsAssignableFrom(typeof(GameObject))) return prefab;
            string pasta = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string arquivo = Directory.Exists(pasta)
                ? Directory.GetFiles(pasta, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (arquivo != null && tipo.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(arquivo) };
            if (tipo == typeof(GameObject) || tipo == typeof(Object) || tipo == typeof(TextAsset) || typeof(Component).IsAssignableFrom(tipo)) return null;
            var placeholder = (Object)Activator.CreateInstance(tipo, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }
}
