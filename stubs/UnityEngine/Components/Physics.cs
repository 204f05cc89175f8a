// Stand-in for Unity's physics (Rigidbody, Collider, BoxCollider, SphereCollider, Collision, RaycastHit, Physics, LayerMask): world-aligned boxes, gravity, no response but landing on the ground.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component {
        static Rigidbody() { Physics.Hook(); }
        public Vector3 velocity;
        public bool isKinematic, useGravity = true;
        public Quaternion rotation { get { return transform.rotation; } }

        /// <summary>
        /// No mass is kept, so a force acts as on a body of mass 1: a Force of 10 adds 10 ×
        /// fixedDeltaTime to velocity, whereas Unity divides by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            if (!isKinematic) velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
        }
        /// <summary>
        /// Moves the transform at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Collider : Component {
        static Collider() { Physics.Hook(); }
        public bool enabled = true, isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { Limites(out Vector3 a, out Vector3 b); return new Bounds((a + b) * 0.5f, b - a); } }
        internal bool Ativo { get { return this && enabled && gameObject.activeInHierarchy; } }

        // World-aligned box around the collider: the default shape is a unit box.
        internal virtual void Limites(out Vector3 min, out Vector3 max) { Caixa(Vector3.zero, Vector3.one, out min, out max); }

        protected void Caixa(Vector3 centro, Vector3 tamanho, out Vector3 min, out Vector3 max) {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++) {
                var canto = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 p = transform.TransformPoint(centro + Vector3.Scale(canto, tamanho));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center, size = Vector3.one;
        internal override void Limites(out Vector3 min, out Vector3 max) { Caixa(center, size, out min, out max); }
    }

    public class SphereCollider : Collider {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Raycasts and overlaps test this sphere as its enclosing box. A ray aimed at a corner of
        /// that box therefore hits, with a face normal, where Unity's true sphere would be missed.
        /// </summary>
        internal override void Limites(out Vector3 min, out Vector3 max) {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            min = c - new Vector3(r, r, r);
            max = c + new Vector3(r, r, r);
        }
    }

    public class Collision {
        public Collider collider;
        public Transform transform;
    }

    public struct RaycastHit {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask {
        // Unity's built-in layers, then the project's (the names the code and the scenes use).
        static readonly string[] nomes = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Chao", "Atiravel", "Jogador" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(nomes, layerName); }
        public static int GetMask(params string[] layerNames) {
            int m = 0;
            foreach (string n in layerNames) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n);
            return m;
        }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        // Pairs of colliders touching at the last fixed step; the value tells whether it is a trigger contact.
        static Dictionary<(Collider, Collider), bool> pares = new Dictionary<(Collider, Collider), bool>();

        static Physics() {
            EngineHost.FixedStep += Passo;
            EngineHost.WorldReset += () => pares.Clear();
        }
        internal static void Hook() { }

        static List<Collider> Ativos(int mask) {
            var l = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) l.Add(c);
            return l;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            bool achou = false;
            Vector3 d = direction.normalized;
            foreach (Collider c in Ativos(layerMask)) {
                c.Limites(out Vector3 min, out Vector3 max);
                if (Corta(origin, d, min, max, out float t, out Vector3 n) && t <= maxDistance && (!achou || t < hitInfo.distance)) {
                    hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
                    achou = true;
                }
            }
            return achou;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) {
            return Raycast(start, end - start, out _, (end - start).magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
            var l = new List<Collider>();
            foreach (Collider c in Ativos(layerMask)) {
                c.Limites(out Vector3 min, out Vector3 max);
                var perto = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                if ((perto - position).sqrMagnitude <= radius * radius) l.Add(c);
            }
            return l.ToArray();
        }

        // A falling body whose solid collider has just crossed the top of a solid collider without a body (the ground)
        // lands on it: the only response there is, so thrown things land and the flyer comes down.
        static void Pousar(Rigidbody rb) {
            if (rb.velocity.y > 0) return;
            foreach (Collider c in rb.GetComponentsInChildren<Collider>()) {
                if (c.isTrigger || !c.Ativo || c.attachedRigidbody != rb) continue;
                c.Limites(out Vector3 min, out Vector3 max);
                float antes = min.y - rb.velocity.y * Time.fixedDeltaTime;
                foreach (Collider chao in Ativos(~0)) {
                    if (chao.isTrigger || chao.attachedRigidbody != null) continue;
                    chao.Limites(out Vector3 cmin, out Vector3 cmax);
                    if (min.x > cmax.x || cmin.x > max.x || min.z > cmax.z || cmin.z > max.z || min.y >= cmax.y || antes < cmax.y - 1e-4f) continue;
                    rb.transform.position += new Vector3(0, cmax.y - min.y, 0);
                    // A real fall ends there (no bounce, no slide); a body resting on it keeps its sideways speed.
                    rb.velocity = rb.velocity.y < -1 ? Vector3.zero : new Vector3(rb.velocity.x, 0, rb.velocity.z);
                    return;
                }
            }
        }

        // Ray against a box (slab test); a ray starting inside the box does not hit it, as in Unity.
        static bool Corta(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float entra, out Vector3 normal) {
            entra = float.NegativeInfinity;
            normal = Vector3.zero;
            float sai = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(d[i]) < 1e-8f) {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > entra) {
                    entra = Math.Min(t1, t2);
                    float s = d[i] > 0 ? -1f : 1f;
                    normal = i == 0 ? new Vector3(s, 0, 0) : i == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
                }
                sai = Math.Min(sai, Math.Max(t1, t2));
            }
            return entra >= 0 && entra <= sai;
        }

        // Each fixed step: bodies fall and move by their velocity, then contacts that start, stay or end are sent.
        static void Passo() {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * Time.fixedDeltaTime;
                if (rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * Time.fixedDeltaTime;
                if (rb.useGravity) Pousar(rb);
            }

            // Every layer meets every other here, unlike Unity, where pairs of layers unticked in
            // the layer collision matrix never touch.
            List<Collider> cs = Ativos(~0);
            int n = cs.Count;
            var mins = new Vector3[n];
            var maxs = new Vector3[n];
            var corpos = new Rigidbody[n];
            for (int i = 0; i < n; i++) { cs[i].Limites(out mins[i], out maxs[i]); corpos[i] = cs[i].attachedRigidbody; }
            var agora = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++) {
                    Rigidbody ra = corpos[i], rb = corpos[j];
                    if (cs[i].gameObject == cs[j].gameObject || (ra != null && ra == rb)) continue;
                    if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y
                        || mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
                    bool gatilho = cs[i].isTrigger || cs[j].isTrigger;
                    // Unity reports contacts only with a Rigidbody involved (a moving one for collisions).
                    if (gatilho ? ra != null || rb != null : (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
                        agora[(cs[i], cs[j])] = gatilho;
                }
            var antes = pares;
            pares = agora;
            // Collisions send only OnCollisionEnter, unlike Unity, which also sends
            // OnCollisionStay while two colliders stay touching and OnCollisionExit when they
            // part.
            foreach (var par in agora) {
                bool estava = antes.ContainsKey(par.Key);
                if (par.Value) Enviar(par.Key, estava ? "OnTriggerStay" : "OnTriggerEnter", true);
                else if (!estava) Enviar(par.Key, "OnCollisionEnter", false);
            }
            // A collider disabled, deactivated or destroyed while touching sends no exit, as in Unity.
            foreach (var par in antes)
                if (par.Value && !agora.ContainsKey(par.Key) && par.Key.Item1.Ativo && par.Key.Item2.Ativo)
                    Enviar(par.Key, "OnTriggerExit", true);
        }

        static void Enviar((Collider, Collider) par, string mensagem, bool gatilho) {
            Para(par.Item1, par.Item2, mensagem, gatilho);
            Para(par.Item2, par.Item1, mensagem, gatilho);
        }

        // The message goes to the collider's object and to its Rigidbody's object, if that is another one.
        static void Para(Collider a, Collider outro, string mensagem, bool gatilho) {
            if (!a || !outro) return;
            Rigidbody rbOutro = outro.attachedRigidbody;
            object arg = gatilho ? outro : new Collision { collider = outro, transform = rbOutro ? rbOutro.transform : outro.transform };
            a.gameObject.SendMessage(mensagem, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = a.attachedRigidbody;
            if (rb && rb.gameObject != a.gameObject) rb.gameObject.SendMessage(mensagem, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
