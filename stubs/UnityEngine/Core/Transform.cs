// Stand-in for Unity's UnityEngine.Transform: the hierarchy and real local/world position, rotation and scale maths.
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space { World, Self }

    public partial class Transform : Component {
        internal readonly List<Transform> filhos = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void Copiar(Transform t) {
            localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
            _parent = t._parent;
            if (!(_parent is null)) _parent.filhos[_parent.filhos.IndexOf(t)] = this;
            filhos.AddRange(t.filhos);
            foreach (Transform f in filhos) f._parent = this;
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { return _parent is null ? this : _parent.root; } }
        public int childCount { get { return filhos.Count; } }
        public Transform GetChild(int index) { return filhos[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position, escala = lossyScale;
            Quaternion rot = rotation;
            bool antes = gameObject.activeInHierarchy;
            _parent?.filhos.Remove(this);
            _parent = p;
            p?.filhos.Add(this);
            if (worldPositionStays) {
                position = pos; rotation = rot;
                Vector3 pe = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(escala.x / pe.x, escala.y / pe.y, escala.z / pe.z);
            }
            bool depois = gameObject.activeInHierarchy;
            if (antes && !depois) EngineHost.Desativar(gameObject);
            else if (!antes && depois) EngineHost.Ativar(gameObject);
        }

        public Vector3 position {
            get { return _parent is null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        /// <summary>
        /// This stub multiplies the local scales axis by axis and ignores rotation, unlike Unity,
        /// which derives lossyScale from the world matrix, so the two differ under rotated,
        /// non-uniformly scaled parents.
        /// </summary>
        public Vector3 lossyScale {
            get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), e = lossyScale;
            return new Vector3(l.x / e.x, l.y / e.y, l.z / e.z);
        }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }

        public Transform Find(string n) {
            Transform atual = this;
            foreach (string parte in n.Split('/')) {
                Transform achado = null;
                foreach (Transform f in atual.filhos) if (f.name == parte) { achado = f; break; }
                if (achado is null) return null;
                atual = achado;
            }
            return atual;
        }
    }
}
