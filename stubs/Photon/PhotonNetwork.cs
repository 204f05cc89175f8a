// Stand-in for PUN's PhotonNetwork: offline mode as PUN's, online mode through the in-process StandInServer.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun {
    public class ServerSettings {
        public AppSettings AppSettings = new AppSettings();
    }

    public static class PhotonNetwork {
        static bool offline, conectado;
        static string regiao;
        static Room sala;
        static int ultimoViewID, sessao;
        static float proximaSerializacao;
        static List<Action> fila;
        static List<object> alvos;
        static List<GameObject> instanciados;
        internal static Dictionary<string, Room> salas;
        internal static Dictionary<PhotonView, object[]> serializados;

        public static Player LocalPlayer { get; private set; }
        public static bool AutomaticallySyncScene { get; set; }
        public static string GameVersion { get; set; }
        public static bool IsMessageQueueRunning { get; set; }
        public static LoadBalancingClient NetworkingClient { get; private set; }
        public static ServerSettings PhotonServerSettings { get; private set; }
        public static int SerializationRate { get; set; }

        static PhotonNetwork() {
            Reset();
            EngineHost.WorldReset += Reset;
            EngineHost.AfterUpdate += Despachar;
        }

        // A world reset is a fresh process: nothing is kept.
        static void Reset() {
            offline = conectado = false;
            regiao = null;
            sala = null;
            sessao++;
            ultimoViewID = 0;
            fila = new List<Action>();
            alvos = new List<object>();
            instanciados = new List<GameObject>();
            salas = new Dictionary<string, Room>();
            LocalPlayer = new Player("") { ActorNumber = -1 };
            AutomaticallySyncScene = false;
            GameVersion = null;
            IsMessageQueueRunning = true;
            NetworkingClient = new LoadBalancingClient();
            PhotonServerSettings = new ServerSettings();
            SerializationRate = 10;
            proximaSerializacao = 0;
            serializados = new Dictionary<PhotonView, object[]>();
        }

        // What the server sends arrives on a later frame: each frame delivers what was queued before it (nothing after a disconnection).
        static void Despachar() {
            if (!IsMessageQueueRunning) return;
            Action[] agora = fila.ToArray();
            fila.Clear();
            int s = sessao;
            foreach (Action a in agora) if (s == sessao) a();
            Serializar();
        }

        // At the serialization rate, while others are in the room: the owner's observed components write and the server keeps
        // it for the view; a view of another client reads what the server holds for it.
        static void Serializar() {
            if (offline || sala == null || sala.Players.Count < 2 || Time.unscaledTime < proximaSerializacao) return;
            proximaSerializacao = Time.unscaledTime + 1f / SerializationRate;
            foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>()) {
                serializados.TryGetValue(v, out object[] recebido);
                if (v.ObservedComponents.Count == 0 || (!v.IsMine && recebido == null)) continue;
                var stream = new PhotonStream(v.IsMine, v.IsMine ? null : recebido);
                foreach (Component c in v.ObservedComponents)
                    if (c is IPunObservable o) o.OnPhotonSerializeView(stream, new PhotonMessageInfo { photonView = v });
                if (v.IsMine) serializados[v] = stream.ToArray();
            }
        }

        // Offline everything happens inside the call, as in PUN's offline mode.
        internal static void Post(Action a) { if (offline) a(); else fila.Add(a); }

        internal static void Each(Action<MonoBehaviourPunCallbacks> a) {
            foreach (object t in alvos.ToArray()) if (alvos.Contains(t) && t is MonoBehaviourPunCallbacks c) a(c);
        }

        internal static void Deliver(EventData ev) {
            foreach (object t in alvos.ToArray()) if (alvos.Contains(t) && t is IOnEventCallback c) c.OnEvent(ev);
        }

        internal static void Merge(Hashtable para, Hashtable de) {
            foreach (var kv in de) { if (kv.Value == null) para.Remove(kv.Key); else para[kv.Key] = kv.Value; }
        }

        public static void AddCallbackTarget(object target) { if (!alvos.Contains(target)) alvos.Add(target); }
        public static void RemoveCallbackTarget(object target) { alvos.Remove(target); }

        public static bool OfflineMode {
            get { return offline; }
            set {
                if (value == offline) return;
                if (value && regiao != null) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
                SairDaSala();
                offline = value;
                if (value) Each(c => c.OnConnectedToMaster());
            }
        }

        public static bool IsConnected { get { return offline || conectado; } }
        /// <summary>
        /// This is the same as IsConnected here. In PUN it is false while the client is between
        /// states, such as while it connects, joins or leaves a room.
        /// </summary>
        public static bool IsConnectedAndReady { get { return IsConnected; } }
        public static bool InRoom { get { return sala != null; } }
        public static Room CurrentRoom { get { return sala; } }
        public static bool IsMasterClient { get { return offline || (sala != null && sala.MasterClientId == LocalPlayer.ActorNumber); } }
        public static string CloudRegion { get { return conectado ? regiao : null; } }
        public static string NickName { get { return LocalPlayer.NickName; } set { LocalPlayer.NickName = value; } }

        public static Player[] PlayerList {
            get { return sala == null ? new Player[0] : sala.Players.Values.OrderBy(p => p.ActorNumber).ToArray(); }
        }

        public static bool ConnectUsingSettings() { return ConnectToRegion(StandInServer.BestRegion); }

        // OnConnected on the next frame, OnConnectedToMaster on the one after.
        public static bool ConnectToRegion(string region) {
            if (offline || regiao != null) return false;
            regiao = region;
            fila.Add(() => {
                conectado = true;
                Each(c => c.OnConnected());
                fila.Add(() => Each(c => c.OnConnectedToMaster()));
            });
            return true;
        }

        public static void Disconnect() { Desconectar(DisconnectCause.DisconnectByClientLogic); }

        internal static void Desconectar(DisconnectCause causa) {
            if (!IsConnected && regiao == null) return;
            SairDaSala();
            offline = conectado = false;
            regiao = null;
            sessao++;
            fila.Clear();
            fila.Add(() => Each(c => c.OnDisconnected(causa)));
        }

        // Leaving a room destroys what was instantiated through PhotonNetwork, as PUN cleans up.
        static void SairDaSala() {
            if (sala == null) return;
            if (offline) { }
            else if (sala.Players.Count > 1) sala.Remove(LocalPlayer);
            else salas.Remove(sala.Name);
            sala = null;
            LocalPlayer.ActorNumber = -1;
            DestroyAll();
        }

        static void Entrar(Room r) {
            r.Add(LocalPlayer);
            sala = r;
            Each(c => c.OnJoinedRoom());
        }

        /// <summary>
        /// PUN calls OnCreatedRoom before OnJoinedRoom, and reports a taken name through
        /// OnCreateRoomFailed. This stub calls only OnJoinedRoom, and for a taken name it logs a
        /// warning and calls nothing.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null) {
            if (!IsConnected || sala != null) return false;
            Post(() => {
                string nome = roomName ?? Guid.NewGuid().ToString();
                if (!offline && salas.ContainsKey(nome)) { Debug.LogWarning("CreateRoom failed: a room named " + nome + " exists"); return; }
                Room r = new Room(nome, roomOptions ?? new RoomOptions());
                if (!offline) salas[nome] = r;
                Entrar(r);
            });
            return true;
        }

        public static bool JoinRoom(string roomName) {
            if (!IsConnected || sala != null) return false;
            Post(() => {
                if (offline) { Entrar(new Room(roomName, new RoomOptions())); return; }
                salas.TryGetValue(roomName, out Room r);
                if (r == null) Each(c => c.OnJoinRoomFailed(32758, "Game does not exist"));
                else if (!r.IsOpen) Each(c => c.OnJoinRoomFailed(32764, "Game closed"));
                else if (r.IsFull) Each(c => c.OnJoinRoomFailed(32765, "Game full"));
                else Entrar(r);
            });
            return true;
        }

        public static bool JoinRandomRoom() {
            if (!IsConnected || sala != null) return false;
            Post(() => {
                Room r = offline ? new Room(Guid.NewGuid().ToString(), new RoomOptions())
                    : salas.Values.FirstOrDefault(s => s.IsOpen && s.IsVisible && !s.IsFull);
                if (r == null) Each(c => c.OnJoinRandomFailed(32760, "No match found"));
                else Entrar(r);
            });
            return true;
        }

        // Online the client goes back to the master server afterwards: OnConnectedToMaster follows.
        public static bool LeaveRoom(bool becomeInactive = true) {
            if (sala == null) return false;
            Post(() => {
                if (sala == null) return;
                SairDaSala();
                Each(c => c.OnLeftRoom());
                if (!offline) fila.Add(() => Each(c => c.OnConnectedToMaster()));
            });
            return true;
        }

        /// <summary>
        /// This only loads the scene on this client. In PUN, a master client with
        /// AutomaticallySyncScene set also makes the other players in the room load it.
        /// </summary>
        public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

        /// <summary>
        /// The group argument is ignored here. PUN uses it as the interest group of the object's
        /// views.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null) {
            return Instanciar(prefabName, position, rotation, data, LocalPlayer);
        }

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null) {
            if (!IsMasterClient) { Debug.LogError("Only the master client can instantiate room objects"); return null; }
            return Instanciar(prefabName, position, rotation, data, null);
        }

        // The clone's views get their id, owner and data before its Awake, as PUN sets them up before activating it.
        internal static GameObject Instanciar(string prefabName, Vector3 position, Quaternion rotation, object[] data, Player owner) {
            if (sala == null) { Debug.LogError("Failed to Instantiate prefab " + prefabName + ": client should be in a room"); return null; }
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null) { Debug.LogError("Failed to Instantiate prefab " + prefabName + ": it is not a registered prefab"); return null; }
            if (prefab.GetComponent<PhotonView>() == null) { Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName); return null; }
            bool ativo = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(ativo);
            foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) {
                // Ids here count up from one, shared by every owner and by room objects. PUN gives
                // each actor its own block of view ids.
                v.ViewID = ++ultimoViewID;
                v.Owner = owner;
                v.InstantiationData = data;
            }
            instanciados.Add(go);
            go.SetActive(ativo);
            return go;
        }

        // A networked object leaves every client, and the room's buffer with it.
        public static void Destroy(GameObject go) {
            instanciados.Remove(go);
            UnityEngine.Object.Destroy(go);
        }

        public static void DestroyAll() {
            foreach (GameObject go in instanciados) if (go) UnityEngine.Object.Destroy(go);
            instanciados.Clear();
        }

        // A player who leaves takes the objects it owns with it.
        internal static void DestroyPlayerObjects(Player p) {
            foreach (GameObject go in instanciados.ToArray())
                if (!go || go.GetComponent<PhotonView>().Owner == p) { if (go) UnityEngine.Object.Destroy(go); instanciados.Remove(go); }
        }

        /// <summary>
        /// Only ReceiverGroup.All reaches anyone here, and then only this client's own targets.
        /// PUN's default group, Others, sends the event to the other players in the room. This stub
        /// also ignores the send options and the caching options.
        /// </summary>
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions) {
            if (!offline && sala == null) return false;
            if (raiseEventOptions != null && raiseEventOptions.Receivers == ReceiverGroup.All)
                Post(() => Deliver(new EventData { Code = eventCode, CustomData = eventContent }));
            return true;
        }
    }
}
