// Stand-in for Unity's UnityEngine.Object: names, lifetime (a destroyed object equals null), Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public partial class Object {
        static int proximoId;
        readonly int id = ++proximoId;
        string nome = "";
        internal bool destruido;

        public virtual string name { get { return nome; } set { nome = value; } }
        public int GetInstanceID() { return id; }

        public static bool operator ==(Object a, Object b) {
            bool aNulo = a is null || a.destruido, bNulo = b is null || b.destruido;
            return aNulo || bNulo ? aNulo && bNulo : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destruido; }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destruido; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) {
            if (obj) EngineHost.AgendarDestruicao(obj, t);
        }
        public static void DestroyImmediate(Object obj) {
            if (obj) EngineHost.DestruirAgora(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the target persistent even when the target is a child, whereas
            // Unity applies DontDestroyOnLoad only to root objects and warns for others.
            if (go) go.transform.root.gameObject.persistente = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clonagem.Clonar(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Clonagem.Clonar(original, parent, null, null, worldPositionStays);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Clonagem.Clonar(original, null, position, rotation, true);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            return (T)Clonagem.Clonar(original, parent, position, rotation, true);
        }

        public static T FindObjectOfType<T>() { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) {
            return EngineHost.objetos.Where(g => g && g.activeInHierarchy).SelectMany(g => g.componentes).FirstOrDefault(type.IsInstanceOfType);
        }
        public static T[] FindObjectsOfType<T>() {
            var lista = new List<T>();
            foreach (GameObject go in EngineHost.objetos.ToArray()) {
                if (!go || !go.activeInHierarchy) continue;
                foreach (Component c in go.componentes) if (c is T t) lista.Add(t);
            }
            return lista.ToArray();
        }
    }
}
