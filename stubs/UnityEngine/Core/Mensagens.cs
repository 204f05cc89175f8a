// Part of the engine stand-in: finds Unity's messages (Awake, Update, Invoke targets...) by reflection, private and inherited ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Mensagens {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Metodo(Type tipo, string nome, int parametros) {
            var chave = (tipo, nome, parametros);
            if (cache.TryGetValue(chave, out MethodInfo m)) return m;
            for (Type t = tipo; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(Flags))
                    if (mi.Name == nome && mi.GetParameters().Length == parametros && !mi.IsGenericMethod) { m = mi; break; }
            return cache[chave] = m;
        }

        // Sends a message; returns whether the component has it.
        internal static bool Chamar(Component c, string nome, object arg) {
            // With a non-null argument only one-parameter methods are found, so a parameterless
            // receiver is not called, whereas Unity's SendMessage lets a receiver ignore the value
            // by taking no parameters.
            MethodInfo m = arg == null ? Metodo(c.GetType(), nome, 0) : null;
            if (m == null) m = Metodo(c.GetType(), nome, 1);
            if (m == null) return false;
            try {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static string NomeDoMetodo(IEnumerator rotina) {
            string n = rotina.GetType().Name;
            return n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }
    }
}
