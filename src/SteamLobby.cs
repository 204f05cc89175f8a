using System;
using UnityEngine;
using Steamworks;

/// <summary>
/// Lobby do Steam para jogar com amigos: a sala customizada do Photon leva o ID do lobby como nome, e a
/// região do Photon fica nos dados do lobby para o amigo conectar na mesma região.
/// </summary>
public class SteamLobby : MonoBehaviour
{
    public static SteamLobby Instance;

    public static event Action<string> m_OnLobbyCreated;
    public static event Action<string> m_OnLobbyEnter;

    [Header("Lobby")]
    public int maxMembros = 4;

    private const string KEY_REGIAO = "region";

    private CSteamID lobbyAtual;

    // Lobby de um convite aceito, até entrar nele.
    private CSteamID lobbyConvite;

    // Avisos que esperam o Lobby do menu principal carregar.
    private bool convitePendente;
    private bool retomarPendente;

    public bool InLobby { get; private set; }

    private CallResult<LobbyCreated_t> lobbyCriado;
    private Callback<LobbyEnter_t> lobbyEntrada;
    private Callback<GameLobbyJoinRequested_t> conviteAceito;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        lobbyCriado = CallResult<LobbyCreated_t>.Create(OnLobbyCreated);
        lobbyEntrada = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
        conviteAceito = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
    }

    private void Update()
    {
        if (!convitePendente && !retomarPendente)
            return;

        // The menu's Lobby sets lobbyLoaded at the end of its Start.
        Lobby lobby = FindObjectOfType<Lobby>();
        if (lobby == null || !lobby.lobbyLoaded)
            return;

        if (retomarPendente)
        {
            retomarPendente = false;
            lobby.ResumeSteamLobby();
        }

        if (convitePendente)
        {
            convitePendente = false;
            lobby.JoinFriendLobby(lobbyConvite.ToString(), GetLobbyRegion());
        }
    }

    public void CreateLobby()
    {
        if (!SteamManager.Initialized)
        {
            Falha("Steam");
            return;
        }

        lobbyConvite = default;

        if (InLobby)
            LeaveLobby();

        lobbyCriado.Set(SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, maxMembros));
    }

    /// <summary>
    /// Entrar no lobby do último convite aceito.
    /// </summary>
    public void JoinLobby()
    {
        if (!SteamManager.Initialized || lobbyConvite.m_SteamID == 0)
        {
            Falha("Steam");
            return;
        }

        if (InLobby && lobbyAtual != lobbyConvite)
            LeaveLobby();

        // The answer comes as the LobbyEnter_t callback.
        SteamMatchmaking.JoinLobby(lobbyConvite);
    }

    public void OpenInviteDialog()
    {
        if (SteamManager.Initialized && InLobby)
            SteamFriends.ActivateGameOverlayInviteDialog(lobbyAtual);
    }

    /// <summary>
    /// Região do lobby do convite pendente, senão do lobby atual; null sem lobby.
    /// </summary>
    public string GetLobbyRegion()
    {
        CSteamID lobby = lobbyConvite.m_SteamID != 0 ? lobbyConvite : lobbyAtual;

        if (!SteamManager.Initialized || lobby.m_SteamID == 0)
            return null;

        return SteamMatchmaking.GetLobbyData(lobby, KEY_REGIAO);
    }

    // Only the lobby owner can write lobby data.
    public void SetLobbyRegion(string regiao)
    {
        if (SteamManager.Initialized && InLobby)
            SteamMatchmaking.SetLobbyData(lobbyAtual, KEY_REGIAO, regiao);
    }

    /// <summary>
    /// Sair do lobby atual; um convite pendente continua valendo.
    /// </summary>
    public void LeaveLobby()
    {
        if (!InLobby)
            return;

        if (SteamManager.Initialized)
            SteamMatchmaking.LeaveLobby(lobbyAtual);

        lobbyAtual = default;
        InLobby = false;
        retomarPendente = false;
    }

    /// <summary>
    /// Voltando de uma partida sem sair do lobby: o Lobby do menu reabre a sala customizada assim que
    /// carregar. cliente: o jogador não é o master da sala.
    /// </summary>
    public void ResumeSteamLobby(bool cliente)
    {
        if (!InLobby)
            return;

        Debug.Log("[SteamLobby] Retomando lobby " + lobbyAtual + (cliente ? " (cliente)" : " (master)"));
        retomarPendente = true;
    }

    private void OnLobbyCreated(LobbyCreated_t resultado, bool falhaIO)
    {
        if (falhaIO || resultado.m_eResult != EResult.k_EResultOK)
        {
            Falha(resultado.m_eResult.ToString());
            return;
        }

        lobbyAtual = new CSteamID(resultado.m_ulSteamIDLobby);
        InLobby = true;

        m_OnLobbyCreated?.Invoke(lobbyAtual.ToString());
    }

    // Raised for the lobbies this player creates too.
    private void OnLobbyEnter(LobbyEnter_t resultado)
    {
        CSteamID lobby = new CSteamID(resultado.m_ulSteamIDLobby);

        if (lobby == lobbyConvite)
            lobbyConvite = default;

        // 1: k_EChatRoomEnterResponseSuccess
        if (resultado.m_EChatRoomEnterResponse != 1)
        {
            Falha("Lobby " + resultado.m_EChatRoomEnterResponse);
            return;
        }

        lobbyAtual = lobby;
        InLobby = true;

        m_OnLobbyEnter?.Invoke(lobby.ToString());
    }

    /// <summary>
    /// Convite aceito pelo overlay: o Lobby do menu conecta na região do amigo e entra na sala dele.
    /// </summary>
    private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pedido)
    {
        if (InLobby && pedido.m_steamIDLobby == lobbyAtual)
            return;

        lobbyConvite = pedido.m_steamIDLobby;
        convitePendente = true;
    }

    private void Falha(string motivo)
    {
        Debug.LogWarning("[SteamLobby] " + motivo);

        Lobby lobby = FindObjectOfType<Lobby>();
        if (lobby != null)
            lobby.ShowConnectionStatus(motivo, true);
    }
}
