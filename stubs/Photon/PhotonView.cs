// Stand-in for PUN's PhotonView and RPC types: ownership as PUN decides it, RPCs run by reflection on this client.
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun {
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public enum RpcTarget { All, Others, MasterClient, AllBuffered, AllViaServer }

    public struct PhotonMessageInfo {
        public Player Sender;
        public PhotonView photonView;
    }

    public interface IPunObservable {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    // Values written with SendNext are read back in order with ReceiveNext.
    public class PhotonStream {
        readonly Queue<object> valores;
        public bool IsWriting { get; set; }
        public PhotonStream(bool write, object[] incomingData) { IsWriting = write; valores = new Queue<object>(incomingData ?? new object[0]); }
        public void SendNext(object obj) { valores.Enqueue(obj); }
        public object ReceiveNext() { return valores.Dequeue(); }
        public object[] ToArray() { return valores.ToArray(); }
    }

    public class PhotonView : MonoBehaviour {
        public int ViewID { get; set; }
        // Null for a room object (scene views and InstantiateRoomObject), which the master client controls.
        public Player Owner { get; set; }
        public object[] InstantiationData { get; set; }
        // The components whose OnPhotonSerializeView runs at the serialization rate, as the inspector lists them.
        public List<Component> ObservedComponents = new List<Component>();

        public bool IsMine { get { return Owner == null ? PhotonNetwork.IsMasterClient : Owner.IsLocal; } }

        // Runs now on this client when the target includes it; no other client is a real one.
        public void RPC(string methodName, RpcTarget target, params object[] parameters) {
            if (target == RpcTarget.Others || (target == RpcTarget.MasterClient && !PhotonNetwork.IsMasterClient)) return;
            var info = new PhotonMessageInfo { Sender = PhotonNetwork.LocalPlayer, photonView = this };
            bool achou = false;
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
                for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
                    MethodInfo m = Metodo(t, methodName, parameters, out bool comInfo);
                    if (m == null) continue;
                    object[] args = parameters;
                    if (comInfo) { args = new object[parameters.Length + 1]; parameters.CopyTo(args, 0); args[parameters.Length] = info; }
                    m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                    achou = true;
                    break;
                }
            }
            if (!achou) Debug.LogError("PhotonView " + ViewID + " of " + name + " has no [PunRPC] method " + methodName + " for these arguments");
        }

        static MethodInfo Metodo(Type t, string nome, object[] args, out bool comInfo) {
            comInfo = false;
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if (m.Name != nome || m.GetCustomAttribute<PunRPC>() == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                comInfo = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo);
                if (ps.Length != args.Length && !comInfo) continue;
                bool ok = true;
                for (int i = 0; i < args.Length; i++)
                    ok &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (ok) return m;
            }
            comInfo = false;
            return null;
        }
    }
}
