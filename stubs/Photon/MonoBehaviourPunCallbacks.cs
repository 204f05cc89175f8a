// Stand-in for PUN's MonoBehaviourPunCallbacks: registers itself while enabled and receives PhotonNetwork's callbacks.
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun {
    /// <summary>
    /// Only these callbacks exist here. PUN's class also has others, such as OnCreatedRoom,
    /// OnCreateRoomFailed and OnJoinedLobby, which this stub never calls.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviour {
        public virtual void OnEnable() { PhotonNetwork.AddCallbackTarget(this); }
        public virtual void OnDisable() { PhotonNetwork.RemoveCallbackTarget(this); }

        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
    }
}
