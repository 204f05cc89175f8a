/*
 * Drives the Photon connection for the lobby: Connect picks a nickname and connects by settings or
 * to a given region, room methods create or join rooms, and Photon callbacks push localized status
 * text or error messages to the Lobby. A failed random join falls back to creating a new public
 * room.
 */
using UnityEngine;
using Steamworks;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

public class NetworkManager : MonoBehaviourPunCallbacks
{
    public Lobby lobby;
    public string CloudRegion 
    {
        get
        {
            string cloudRegion = PhotonNetwork.CloudRegion;
            if (cloudRegion.Contains("/"))
            {
                return cloudRegion.Split('/')[0];
            }
            return cloudRegion;
        }
    }

    private void Start()
    {
        PhotonNetwork.AutomaticallySyncScene = false;
    }

    public void Connect(string region = null)
    {
        // Integer Random.Range excludes its upper bound, so this yields Player00 through Player98.
        string nome = "Player" + Random.Range(00, 99).ToString("00");

        // The Steam display name replaces the random one only when the Steam leaderboard singleton
        // exists and Steam is initialized.
        if (SteamLeaderboards.Instance != null && SteamManager.Initialized)
            nome = SteamFriends.GetPersonaName();

        PhotonNetwork.NickName = nome;

        lobby.ShowConnectionStatus(Idioma.Instance.GetText("CONEXAO_CONECTANDO"), false);
        if (string.IsNullOrEmpty(region))
        {
            PhotonNetwork.ConnectUsingSettings();
        }
        else
        {
            ConnectToRegion(region);
        }

    }
    void ConnectToRegion(string region)
    {
        // Connecting straight to a region skips the settings-based setup, so protocol, app id,
        // version and lobby statistics are copied from the server settings by hand first.
        AppSettings appSettings = PhotonNetwork.PhotonServerSettings.AppSettings;
        
        PhotonNetwork.NetworkingClient.LoadBalancingPeer.TransportProtocol = appSettings.Protocol;
        PhotonNetwork.IsMessageQueueRunning = true;
        PhotonNetwork.NetworkingClient.AppId = appSettings.AppIdRealtime;
        PhotonNetwork.GameVersion = appSettings.AppVersion;
        PhotonNetwork.NetworkingClient.EnableLobbyStatistics = appSettings.EnableLobbyStatistics;

        PhotonNetwork.ConnectToRegion(region);
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }
    public void JoinRandomRoom()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public void CreateRoom(bool customRoom = false, string lobbyID = "")
    {
        RoomOptions roomOptions = new RoomOptions()
        {
            MaxPlayers = ((byte)lobby.maxPlayers),
            IsVisible = !customRoom
        };

        // A custom room uses lobbyID as its name and is hidden from random matchmaking; otherwise
        // a null name lets the server assign one.
        PhotonNetwork.CreateRoom(customRoom ? lobbyID : null, roomOptions);
    }

    public void JoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom(true);
    }

    public bool IsCurrentRegion(string region)
    {
        return CloudRegion.Equals(region);
    }

    #region MonoBehaviourPunCallbacks Callbacks
    public override void OnConnected()
    {
        lobby.ShowConnectionStatus(Idioma.Instance.GetText("CONEXAO_CONECTANDO_MASTER"), false);
    }
    public override void OnConnectedToMaster()
    {
        lobby.ShowConnectionStatus(Idioma.Instance.GetText("CONEXAO_CONECTADO"), false);
    }
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        CreateRoom();
    }
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        lobby.ShowConnectionStatus(message, true);
    }
    public override void OnDisconnected(DisconnectCause cause)
    {
        lobby.ShowConnectionStatus(cause.ToString(), true);
    }
    #endregion
}
