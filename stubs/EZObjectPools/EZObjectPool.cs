// Stand-in for EZObjectPools' EZObjectPool: a pool object that pre-creates inactive copies of a template and hands out inactive ones again; shared pools are found by name.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools {
    public class EZObjectPool : MonoBehaviour {
        static readonly Dictionary<string, EZObjectPool> compartilhados = new Dictionary<string, EZObjectPool>();

        public GameObject Template;
        public string PoolName;
        public int PoolSize;
        public bool AutoResize, InstantiateOnAwake, Shared;
        public readonly List<GameObject> ObjectList = new List<GameObject>();

        public static EZObjectPool CreateObjectPool(GameObject template, string name, int size, bool autoResize, bool instantiateImmediate, bool shared) {
            if (shared && compartilhados.TryGetValue(name, out EZObjectPool existente) && existente) return existente;
            EZObjectPool pool = new GameObject(name).AddComponent<EZObjectPool>();
            pool.Template = template;
            pool.PoolName = name;
            pool.PoolSize = size;
            pool.AutoResize = autoResize;
            pool.InstantiateOnAwake = instantiateImmediate;
            pool.Shared = shared;
            if (shared) compartilhados[name] = pool;
            if (instantiateImmediate) pool.Encher();
            return pool;
        }

        void Start() {
            if (ObjectList.Count == 0) Encher();
        }

        void Encher() {
            while (ObjectList.Count < PoolSize) Novo();
        }

        GameObject Novo() {
            GameObject g = Instantiate(Template, transform);
            g.SetActive(false);
            ObjectList.Add(g);
            return g;
        }

        public bool TryGetNextObject(Vector3 pos, Quaternion rot) {
            return TryGetNextObject(pos, rot, out GameObject _);
        }

        // Hands out an inactive object placed and activated; with none free, a new one when the pool may grow.
        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj) {
            ObjectList.RemoveAll(g => !g);
            obj = ObjectList.Find(g => !g.activeSelf) ?? (AutoResize ? Novo() : null);
            if (obj == null) return false;
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }
    }
}
