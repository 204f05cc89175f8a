// Part of the engine stand-in: Instantiate's cloning. Copies a GameObject hierarchy with its components and their
// serialized fields (public or [SerializeField]; every field of a stand-in component), and points references to
// objects inside the original at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class Clonagem {
        const BindingFlags Campos = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Clonar(Object original, Transform pai, Vector3? pos, Quaternion? rot, bool mundo) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject raiz = original as GameObject ?? ((Component)original).gameObject;
            var mapa = new Dictionary<Object, Object>();
            bool antes = EngineHost.carregando;
            EngineHost.carregando = true;
            GameObject copia;
            try {
                copia = Criar(raiz, mapa);
                foreach (var par in mapa.ToArray()) if (par.Key is Component c) CopiarCampos(c, (Component)par.Value, mapa);
                copia.name = raiz.name + "(Clone)";
                Transform t = copia.transform;
                if (pai != null) t.SetParent(pai, false);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (pai != null && mundo) { t.position = raiz.transform.position; t.rotation = raiz.transform.rotation; }
            } finally { EngineHost.carregando = antes; }
            if (!antes && copia.activeInHierarchy) EngineHost.Ativar(copia);
            return original is GameObject ? copia : mapa[original];
        }

        static GameObject Criar(GameObject origem, Dictionary<Object, Object> mapa) {
            Type tt = origem.transform.GetType();
            var go = tt == typeof(Transform) ? new GameObject(origem.name) : new GameObject(origem.name, tt);
            go.tag = origem.tag; go.layer = origem.layer; go.ativo = origem.ativo;
            mapa[origem] = go;
            mapa[origem.transform] = go.transform;
            go.transform.localPosition = origem.transform.localPosition;
            go.transform.localRotation = origem.transform.localRotation;
            go.transform.localScale = origem.transform.localScale;
            foreach (Component c in origem.componentes) {
                if (c is Transform) continue;
                var novo = (Component)Activator.CreateInstance(c.GetType(), true);
                novo.gameObject = go;
                go.componentes.Add(novo);
                mapa[c] = novo;
            }
            foreach (Transform filho in origem.transform.filhos) Criar(filho.gameObject, mapa).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopiarCampos(Component de, Component para, Dictionary<Object, Object> mapa) {
            if (de is Behaviour b) ((Behaviour)para).enabled = b.enabled;
            for (Type t = de.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Campos))
                    if (Serializado(f)) f.SetValue(para, Valor(f.GetValue(de), mapa, 0));
        }

        static bool Serializado(FieldInfo f) {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == stubs) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType;
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && t.Assembly != typeof(object).Assembly) || (t.IsValueType && t.Assembly == stubs);
        }

        static object Valor(object v, Dictionary<Object, Object> mapa, int nivel) {
            switch (v) {
                // A null stays null in the copy, whereas Unity's serializer gives a null field of
                // a [Serializable] class type a fresh instance.
                case null: return null;
                case Object o: return mapa.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                // Copies a delegate with its targets inside the original rebound to their copies,
                // whereas Unity's cloning carries over no plain delegate field.
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object alvo && mapa.TryGetValue(alvo, out Object novo)
                        ? Delegate.CreateDelegate(x.GetType(), novo, x.Method) : x).ToArray());
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || nivel > 8) return v;
            if (v is Array a) {
                var nova = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) nova.SetValue(Valor(a.GetValue(i), mapa, nivel + 1), i);
                return nova;
            }
            if (v is IList lista && t.IsGenericType) {
                var nova = (IList)Activator.CreateInstance(t);
                foreach (object x in lista) nova.Add(Valor(x, mapa, nivel + 1));
                return nova;
            }
            if (v is IDictionary dic && t.IsGenericType) {
                var nova = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dic) nova[Valor(e.Key, mapa, nivel + 1)] = Valor(e.Value, mapa, nivel + 1);
                return nova;
            }
            if (t.Assembly == typeof(object).Assembly || (t.IsValueType && t.Assembly == stubs)) return v;
            if (!t.IsSerializable && t.Assembly != stubs) return v;
            // Every field of the nested object is copied, private and [NonSerialized] ones too,
            // unlike Unity, which copies only the fields its serializer keeps.
            object c = RuntimeHelpers.GetUninitializedObject(t);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(Campos)) f.SetValue(c, Valor(f.GetValue(v), mapa, nivel + 1));
            return c;
        }
    }
}
