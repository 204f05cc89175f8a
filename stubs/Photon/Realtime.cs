// Stand-in for Photon.Realtime (Photon's client API): players, rooms, options, causes and settings as the game reads them.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime {
    public class Player {
        public int ActorNumber;
        public string NickName;
        public Hashtable CustomProperties = new Hashtable();

        public Player(string nickName) { NickName = nickName; }

        public bool IsLocal { get { return this == PhotonNetwork.LocalPlayer; } }

        // Stored at once; in a room the update is called back (next frame online, as the server echoes it).
        public bool SetCustomProperties(Hashtable changes) {
            // Returns true whatever the changes hold, even an empty table, where Photon's client
            // returns false for null or empty changes.
            PhotonNetwork.Merge(CustomProperties, changes);
            Room r = PhotonNetwork.CurrentRoom;
            if (r != null && r.Players.ContainsValue(this))
                PhotonNetwork.Post(() => PhotonNetwork.Each(c => c.OnPlayerPropertiesUpdate(this, changes)));
            return true;
        }
    }

    public class Room {
        public string Name;
        public bool IsOpen = true, IsVisible = true;
        public byte MaxPlayers;
        public int MasterClientId;
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();
        public Hashtable CustomProperties = new Hashtable();
        internal int lastActor;

        public Room(string name, RoomOptions options) {
            Name = name;
            IsVisible = options.IsVisible;
            MaxPlayers = options.MaxPlayers;
        }

        internal bool IsFull { get { return MaxPlayers > 0 && Players.Count >= MaxPlayers; } }

        internal void Add(Player p) {
            p.ActorNumber = ++lastActor;
            Players[p.ActorNumber] = p;
            if (MasterClientId == 0) MasterClientId = p.ActorNumber;
        }

        // Returns the new master client when the leaving player was the master, else null.
        internal Player Remove(Player p) {
            Players.Remove(p.ActorNumber);
            if (p.ActorNumber != MasterClientId) return null;
            MasterClientId = 0;
            foreach (int id in Players.Keys) if (MasterClientId == 0 || id < MasterClientId) MasterClientId = id;
            return MasterClientId == 0 ? null : Players[MasterClientId];
        }

        public bool SetCustomProperties(Hashtable changes) {
            PhotonNetwork.Merge(CustomProperties, changes);
            if (this == PhotonNetwork.CurrentRoom)
                PhotonNetwork.Post(() => PhotonNetwork.Each(c => c.OnRoomPropertiesUpdate(changes)));
            // Also true for an empty table, unlike Photon's client, which returns false.
            return true;
        }
    }

    public class RoomOptions {
        public byte MaxPlayers;
        public bool IsVisible = true;
    }

    public enum DisconnectCause { None, ClientTimeout, ServerTimeout, DisconnectByServerLogic, DisconnectByClientLogic }

    public enum ReceiverGroup { Others, All }

    public class RaiseEventOptions {
        public ReceiverGroup Receivers;
    }

    public interface IOnEventCallback {
        void OnEvent(EventData photonEvent);
    }

    public class AppSettings {
        public string AppIdRealtime, AppVersion;
        public bool EnableLobbyStatistics;
        public ConnectionProtocol Protocol;
    }

    public class LoadBalancingClient {
        public string AppId;
        public bool EnableLobbyStatistics;
        public LoadBalancingPeer LoadBalancingPeer = new LoadBalancingPeer();
    }

    public class LoadBalancingPeer {
        public ConnectionProtocol TransportProtocol;
        /// <summary>
        /// A plain field that keeps whatever is set, while in Photon the peer measures the round
        /// trip itself.
        /// </summary>
        public int RoundTripTime;
    }
}
