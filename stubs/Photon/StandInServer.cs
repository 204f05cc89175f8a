// Stand-in for the Photon cloud: the in-process server's rooms, and what only other clients or the network can do, for the host and tests.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun {
    public static class StandInServer {
        // The region ConnectUsingSettings picks.
        public static string BestRegion = "eu";

        public static Dictionary<string, Room> Rooms { get { return PhotonNetwork.salas; } }

        // What each view's owner last wrote at the serialization rate (another client's view: what a test puts there).
        public static Dictionary<PhotonView, object[]> Serialized { get { return PhotonNetwork.serializados; } }

        // A room made by another client (its master, actor 1), so JoinRoom by name can find it.
        public static Room CreateRoom(string name, RoomOptions options, string masterNickName) {
            Room r = new Room(name, options);
            r.Add(new Player(masterNickName));
            return Rooms[name] = r;
        }

        // Another client joins the room (the local client's by default); the local client hears of it next frame.
        public static Player AddRemotePlayer(string nickName, Hashtable props, Room room = null) {
            room = room ?? PhotonNetwork.CurrentRoom;
            Player p = new Player(nickName);
            if (props != null) PhotonNetwork.Merge(p.CustomProperties, props);
            room.Add(p);
            if (room == PhotonNetwork.CurrentRoom) PhotonNetwork.Post(() => PhotonNetwork.Each(c => c.OnPlayerEnteredRoom(p)));
            return p;
        }

        // Another client leaves: its objects go, and the lowest actor left becomes master if it was the master.
        public static void RemoveRemotePlayer(Player player) {
            Room room = PhotonNetwork.CurrentRoom;
            Player mestre = room.Remove(player);
            PhotonNetwork.Post(() => {
                PhotonNetwork.DestroyPlayerObjects(player);
                PhotonNetwork.Each(c => c.OnPlayerLeftRoom(player));
                if (mestre != null) PhotonNetwork.Each(c => c.OnMasterClientSwitched(mestre));
            });
        }

        // An object another client instantiated through PhotonNetwork (owner null: a room object).
        public static GameObject Instantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null) {
            return PhotonNetwork.Instanciar(prefabName, position, rotation, data, owner);
        }

        // An event another client raised for this one.
        public static void SendEvent(byte eventCode, object eventContent) {
            PhotonNetwork.Post(() => PhotonNetwork.Deliver(new EventData { Code = eventCode, CustomData = eventContent }));
        }

        // The connection drops (timeout, server kick...): OnDisconnected with that cause next frame.
        public static void DropConnection(DisconnectCause cause) { PhotonNetwork.Desconectar(cause); }
    }
}
