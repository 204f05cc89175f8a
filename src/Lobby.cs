/*
 * Runs the multiplayer lobby screen on top of Photon PUN: it connects, offers a quick match or a
 * custom room backed by a Steam lobby, shows each player in an entry slot and starts the match.
 * Connect leads to OnConnectedToMaster, which either shows the match-type panel or continues a
 * friend join. From there QuickMatch or CustomRoom leads to OnJoinedRoom, which fills the entries
 * and calls CheckTotalPlayers to drive the quick-match countdown or the host's start button and to
 * recompute the room's unlocked maps. A match starts when the master writes the startMatch room
 * property in OnCountdown; clients that receive that update run StartMatch. The customRoom and
 * joiningFriend flags are shared between the Photon and Steam callbacks, and SetPlayerProperties
 * publishes the local data that other clients read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

/// <summary>
/// Script de receber as mudanças do lobby do multijogador.
/// </summary>
public class Lobby : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Used only in CheckTotalPlayers, where a room whose player count equals it gets half the
    /// countdown.
    /// </summary>
    [Header("Params")]
    public int maxPlayers = 4;

    /// <summary>
    /// Melhorar feedback para o jogador, já que se ele demorar mais do que 10 segundos ele iniciar sozinho na partida.
    /// </summary>
    public float maxCountdown = 10;
    /// <summary>
    /// Seconds left in the quick-match countdown. CheckTotalPlayers resets it and Update ticks it
    /// down.
    /// </summary>
    private float countdown = 10;

    public NetworkManager network;
    public SelecaoPersonagem selecaoPersonagem;
    public SelecaoMapa selecaoMapa;
    public InventarioRunas inventario;
    public MenuPrincipal menuPrincipal;
    public UIBeautifyTransitions transitions;
    
    public EventSystem eventSystem;

    [Space(10)]
    [Header("UI")]
    public NavigationTab navigationTab;

    public Toggle loreTab;
    public Toggle lobbyTab;

    public GameObject buttonBackDisconnected;

    [Header("Connection")]
    public Button buttonConnect;
    public Text textConnection;
    public Button buttonCancel;

    [Header("Match Type")]
    public GameObject panelMatchSelection;
    public GameObject buttonQuickMatch;
    public Button buttonStartCustom;

    [Header("Match")]
    public Text textMatch;

    [Header("Entry")]
    public LobbyEntry[] entries;
    public GameObject entriesPanel;

    public GameObject[] characters;

    [Header("Map")]
    public GameObject panelMapSelection;

    public Button buttonMap;
    public Image imageButtonMap;
    public Text textMapNumber;

    public GameObject lockedMapDisplay;
    public Color lockedMapColor;

    public Mapa[] maps;

    [Header("Region")]
    public GameObject displayRegionConnected;
    public Text textRegionConnected;

    /// <summary>
    /// Localized format with one placeholder for the remaining seconds. Connect loads it, and
    /// Update formats it every frame while a countdown runs.
    /// </summary>
    string sCountdownFormat;

    /// <summary>
    /// True while a quick-match countdown is running. It is cleared when fewer than two players
    /// remain or when the countdown fires.
    /// </summary>
    bool matchCountdown;
    /// <summary>
    /// Switches between quick-match behaviour (automatic countdown, searching icons) and
    /// custom-room behaviour (host start button, invite buttons, map choice).
    /// </summary>
    bool customRoom;
    /// <summary>
    /// Set while following a friend's Steam lobby. It steers OnConnectedToMaster, CustomRoom,
    /// GetSelectedRegion and OnDisconnected, and is cleared once a room is joined.
    /// </summary>
    bool joiningFriend;

    [HideInInspector]
    public bool lobbyLoaded;

    /// <summary>
    /// True only while the Photon client is inside a room.
    /// </summary>
    public static bool InLooby { get { return PhotonNetwork.InRoom; } }

    /// <summary>
    /// Camera position index passed to menuPrincipal when the lobby opens and when a new player is
    /// focused.
    /// </summary>
    public const int CameraID = 7;

    /// <summary>
    /// One-based scene number received from the startMatch room property. StartMatch appends it to
    /// "Cenario0", so 2 loads "Cenario02".
    /// </summary>
    int mapToLoad = 1;

    /// <summary>
    /// Original tint of the map button, captured in Start so that UnlockButtonMap can restore it
    /// after showing lockedMapColor.
    /// </summary>
    Color unlockedMapColor;

    /// <summary>
    /// Zero-based index into maps for the host's choice. Scene numbers are this index plus one.
    /// </summary>
    int currentMap;
    /// <summary>
    /// One flag per map, true when at least one player in the room has that map unlocked. It stays
    /// null until CheckMapSelection first runs.
    /// </summary>
    bool[] unlockedMapsRoom;

    /// <summary>
    /// Delega que é realizada depois da função OnStart para garantir que o Awake de todos os scripts já foi executado.
    /// </summary>
    private void Start()
    {
        buttonCancel.onClick.AddListener(Disconnect);
        // The start button goes through OnCountdown, the same path a finished quick-match
        // countdown takes, so only the master actually triggers the start.
        buttonStartCustom.onClick.AddListener(OnCountdown);

        foreach (var item in entries)
        {
            // The Button found on each entry opens the Steam invite dialog.
            item.GetComponentInChildren<Button>().onClick.AddListener(InviteFriend);
        }

        buttonMap.onClick.AddListener(SelectNextMap);

        unlockedMapColor = imageButtonMap.color;

        // The button starts on the first map, which matches currentMap's initial zero and the
        // label "1".
        imageButtonMap.sprite = maps[0].spritePreview;
        textMapNumber.text = (1).ToString();


        // Steam lobby events drive custom-room creation and friend joins. OnDestroy removes these
        // subscriptions, along with the ones below.
        SteamLobby.m_OnLobbyCreated += OnSteamLobbyCreated;
        SteamLobby.m_OnLobbyEnter += OnSteamLobbyEnter;

        // Any change of character, rune or skin republishes the local player's properties, so
        // other clients redraw this player's entry.
        SelecaoPersonagem.PersonagemSelecionado += SetPlayerProperties;
        InventarioRunas.RunaSelecionada += SetPlayerProperties;
        SkinSelection.SkinEquipped += SetPlayerProperties;

        lobbyLoaded = true;
    }

    private void Update()
    {
        // The countdown ticks only while it is above one second. At one or less, OnCountdown runs
        // and clears matchCountdown, so this branch fires once. Example: with maxCountdown 10 and
        // a full room, it starts at 5 and the match starts about four seconds later.
        if(matchCountdown && countdown > 1)
        {
            countdown -= Time.deltaTime;
            textMatch.text = string.Format(sCountdownFormat, countdown.ToString("0"));
        }
        else if(matchCountdown && countdown <= 1)
        {
            OnCountdown();
        }
    }

    /// <summary>
    /// Errors are wrapped in the localized CONEXAO_ERRO format. The cancel button is shown again
    /// only when the lobby tab is open, so the player can back out.
    /// </summary>
    public void ShowConnectionStatus(string details, bool error)
    {
        if(error)
        {
            textConnection.text = string.Format(Idioma.Instance.GetText("CONEXAO_ERRO"), details);

            if (lobbyTab.isOn)
                buttonCancel.gameObject.SetActive(true);
        }
        else
        {
            textConnection.text = details;
        }
    }

    /// <summary>
    /// The lobby tab and the lore tab swap visibility and toggle state, and the cancel and connect
    /// buttons swap in the same way. The camera moves only when opening.
    /// </summary>
    private void OpenLobby(bool value)
    {
        lobbyTab.gameObject.SetActive(value);
        lobbyTab.isOn = value;

        loreTab.gameObject.SetActive(!value);
        loreTab.isOn = !value;

        buttonBackDisconnected.SetActive(!value);

        buttonCancel.gameObject.SetActive(value);
        buttonConnect.gameObject.SetActive(!value);

        selecaoPersonagem.SetUpLobby(value);

        if(value)
            menuPrincipal.PosicionarCamera(CameraID);
    }

    /// <summary>
    /// Ativar componentes e realizar conexão ao Master Server.
    /// </summary>
    public void Connect()
    {
        // Publishing before connecting means the local player already carries its character,
        // runes, maps and skin when it joins a room.
        SetPlayerProperties();

        // Ativar e desativar componentes de UI
        navigationTab.ToggleTabs(false);
        selecaoPersonagem.ToggleCharacterSelection(false);

        OpenLobby(true);

        textConnection.gameObject.SetActive(true);
        // Cached here because Update formats the countdown every frame.
        sCountdownFormat = Idioma.Instance.GetText("LOBBY_ESPERANDO_COUNTDOWN");

        // GetSelectedRegion returns the Steam lobby's region when in a Steam lobby or following a
        // friend, and null otherwise.
        network.Connect(GetSelectedRegion());
    }

    /// <summary>
    /// Goes back one step per call. Inside a room it only leaves the room and keeps the Photon
    /// connection. Outside a room it closes the lobby UI, restores the menu tabs and disconnects.
    /// </summary>
    private void Disconnect()
    {
        // Quando o jogador já esta numa sala realizar ação de desconectar da sala ao invés de ferramentas antigas
        if (PhotonNetwork.InRoom)
        {
            entriesPanel.SetActive(false);

            textMatch.gameObject.SetActive(false);
            
            buttonStartCustom.gameObject.SetActive(false);
            panelMapSelection.SetActive(false);

            navigationTab.ToggleTabs(false);
            lobbyTab.isOn = true;

            selecaoPersonagem.ToggleCharacterSelection(false);

            textConnection.text = Idioma.Instance.GetText("LOBBY_LEAVING_ROOM");
            textConnection.gameObject.SetActive(true);

            network.LeaveRoom();
        }
        else
        {
            panelMatchSelection.SetActive(false);

            displayRegionConnected.SetActive(false);

            OpenLobby(false);

            navigationTab.ToggleTabs(true);
            selecaoPersonagem.ToggleCharacterSelection(true);
            selecaoPersonagem.AbrirSelecaoPersonagem(false);

            network.Disconnect();
        }

        // Limpar todas as entradas
        foreach (var item in entries)
        {
            // Entries are cleared with customRoom false, so each one shows the searching icon
            // instead of an invite button.
            item.Clear(false);
        }
    }

    /// <summary>
    /// Abrir o menu de matchmaking e procurar por uma sala disponível.
    /// </summary>
    public void QuickMatch()
    {
        // Entries switch to searching icons before the random join starts.
        customRoom = false;

        foreach (var item in entries)
        {
            item.SetCustomRoomVisual(customRoom);
        }

        panelMatchSelection.SetActive(false);

        textConnection.text = Idioma.Instance.GetText("LOBBY_JOINING_RANDOM");
        textConnection.gameObject.SetActive(true);

        network.JoinRandomRoom();
    }

    /// <summary>
    /// Iniciar processo de criar sala customizada
    /// </summary>
    public void CustomRoom()
    {
        customRoom = true;

        foreach (var item in entries)
        {
            item.SetCustomRoomVisual(customRoom);
        }

        panelMatchSelection.SetActive(false);

        // The status text depends on whether this client is following a friend or hosting its own
        // custom room.
        textConnection.text = joiningFriend ? Idioma.Instance.GetText("LOBBY_JOINING_CUSTOM"): Idioma.Instance.GetText("LOBBY_CREATING_CUSTOM");
        textConnection.gameObject.SetActive(true);

        // With a Steam lobby instance, the Photon room is created or joined later, from
        // OnSteamLobbyCreated or OnSteamLobbyEnter. Without one, nothing further happens and the
        // status message stays.
        if(SteamLobby.Instance != null)
        {
            if (!joiningFriend)
                SteamLobby.Instance.CreateLobby();
            else
                SteamLobby.Instance.JoinLobby();
        }
    }

    /// <summary>
    /// Abrir janela de convite.
    /// </summary>
    public void InviteFriend()
    {
        if(SteamLobby.Instance != null)
        {
            SteamLobby.Instance.OpenInviteDialog();
        }
    }

    /// <summary>
    /// Saber se é uma conexão retomada por lobby do steam.
    /// </summary>
    public void ResumeSteamLobby()
    {
        // Rebuilds the lobby UI for a client already inside a Photon room of a custom match. It
        // repeats what Connect, CustomRoom and OnJoinedRoom would show, without connecting again.
        transitions.StartTransition("Joining Lobby");

        menuPrincipal.SetMultiplayer(true);
        PhotonNetwork.OfflineMode = false;

        InventarioRunas.Instance.SalvarInventario(true);
        selecaoPersonagem.AbrirSelecaoPersonagem(false);

        customRoom = true;

        textRegionConnected.text = GetSelectedRegion();
        displayRegionConnected.SetActive(true);

        OpenLobby(true);

        entriesPanel.SetActive(true);
        // Disabled first. CheckTotalPlayers below enables it for the master only when at least two
        // players are all ready.
        buttonStartCustom.interactable = false;

        SetPlayerProperties();
        // The local player takes the first free entry, and the other players follow in PlayerList
        // order.
        AddNewPlayer(PhotonNetwork.LocalPlayer, false);

        foreach (var item in PhotonNetwork.PlayerList)
        {
            if (!item.IsLocal)
                AddNewPlayer(item, false);
        }

        CheckTotalPlayers();
    }

    /// <summary>
    /// Adicionar novo player caso possua um loca vago.
    /// </summary>
    /// <param name="newPlayer"></param>
    private void AddNewPlayer(Photon.Realtime.Player newPlayer, bool focus)
    {
        // Fills only the first empty entry. If every entry is taken, the player gets no slot. The
        // focus index is the slot index, so a player placed in the third entry focuses character
        // 2.
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsEmpty)
            {
                entries[i].SetPlayer(newPlayer);

                if (focus)
                    menuPrincipal.FocarPersonagem(i, 1.5f, CameraID);

                break;
            }
        }
    }

    /// <summary>
    /// Remover player da sala.
    /// </summary>
    /// <param name="otherPlayer"></param>
    private void RemovePlayer(Photon.Realtime.Player otherPlayer)
    {
        // Stops at the first entry holding that actor. The entry is cleared with the room type, so
        // in a custom room that slot gets its invite button back.
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].RemoveEntry(otherPlayer, customRoom))
                break;
        }
    }

    /// <summary>
    /// Retorna o prefab do personagem selecionado para o lobby.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public GameObject GetCharacterLobby(int index)
    {
        // No range check here. LobbyEntry clamps the index against this array before calling.
        return characters[index];
    }

    /// <summary>
    /// Custom property keys that LobbyEntry and AllPlayerReady also read.
    /// </summary>
    public const string KEY_SKIN = "skin";
    public const string KEY_LOBBY_READY = "onLobby";

    private void SetPlayerProperties()
    {
        // A fresh table each time holds the character index, rune references, one unlock flag per
        // map, the equipped skin ID and two readiness flags.
        ExitGames.Client.Photon.Hashtable playerProp = new ExitGames.Client.Photon.Hashtable();

        playerProp.Add("personagem", selecaoPersonagem.Personagem);

        var selecionadas = inventario.GetRunasSelecionadas();
        string[] runasReferencias = new string[selecionadas.Count];

        for (int i = 0; i < runasReferencias.Length; i++)
        {
            // Null slots and slots with ID -1 are sent as empty strings, so positions still line
            // up with the rune slots, where LobbyEntry shows the empty sprite.
            if(selecionadas[i] != null && selecionadas[i].ID != -1)
                runasReferencias[i] = selecionadas[i].Referencia;
            else
                runasReferencias[i] = "";
        }

        playerProp.Add("runas", runasReferencias);

        // Flags are in maps order. CheckMapSelection combines these arrays across all players.
        bool[] unlockedMaps = new bool[maps.Length];
        for (int i = 0; i < maps.Length; i++)
            unlockedMaps[i] = maps[i].desbloqueado;

        playerProp.Add("maps", unlockedMaps);

        playerProp.Add(KEY_SKIN, SkinSelection.Instance.GetEquippedSkinID(selecaoPersonagem.Personagem));

        // Every publish resets READY_TO_SPAWN to false and marks the player as being in the lobby,
        // which AllPlayerReady checks.
        playerProp.Add(RoundManager.READY_TO_SPAWN, false);
        playerProp.Add(KEY_LOBBY_READY, true);

        PhotonNetwork.LocalPlayer.SetCustomProperties(playerProp);
    }

    /// <summary>
    /// Delegar a inicialização imediata para o Master.
    /// </summary>
    private void OnCountdown()
    {
        // Runs on every client. Only the master closes the room and writes startMatch, while the
        // others just stop their countdown, lock character selection and wait for the room
        // property update.
        matchCountdown = false;
        selecaoPersonagem.ToggleCharacterSelection(false);

        if (PhotonNetwork.IsMasterClient)
        {
            // Closing the room keeps new players from joining once the start is decided.
            PhotonNetwork.CurrentRoom.IsOpen = false;

            ExitGames.Client.Photon.Hashtable roomProp = new ExitGames.Client.Photon.Hashtable()
            {
                { "startMatch", GetSelectedMapID() }
            };

            PhotonNetwork.CurrentRoom.SetCustomProperties(roomProp);
        }
    }

    /// <summary>
    /// Closes the shop, saves skins and runes, then loads the scene numbered by mapToLoad through
    /// PhotonNetwork.LoadLevel.
    /// </summary>
    private void StartMatch()
    {
        // Desativar botões do personagem
        menuPrincipal.CarregarPartida(true);

        selecaoPersonagem.FecharSelecaoPersonagem(false);

        // Fechar loja
        LojaRunas.Instance.FecharLoja();
        SkinSelection.Instance.SaveSkins(false);
        InventarioRunas.Instance.SalvarInventario(true);

        panelMapSelection.SetActive(false);

        // Carregar cena
        PhotonNetwork.LoadLevel("Cenario0" + mapToLoad);
    }

    /// <summary>
    /// Checar se atingiu o mínimo de personagens para iniciar a partida ou se depende do Jogador Master para fazer a escolha.
    /// </summary>
    private void CheckTotalPlayers()
    {
        int playerCount = PhotonNetwork.PlayerList.Length;

        if (customRoom)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                buttonStartCustom.gameObject.SetActive(true);
                // The master can start only with at least two players, each with onLobby set to
                // true.
                buttonStartCustom.interactable = playerCount > 1 && AllPlayerReady();
            }
            else
            {
                buttonStartCustom.gameObject.SetActive(false);
            }
        }
        else
        {
            // Any join or leave restarts the quick-match countdown. Example with maxPlayers 4 and
            // maxCountdown 10: one player waits, two or three restart at 10, and four restart at
            // 5.
            if (playerCount < 2)
            {
                matchCountdown = false;
                textMatch.text = Idioma.Instance.GetText("LOBBY_ESPERANDO");
            }
            else
            {
                textMatch.text = string.Format(Idioma.Instance.GetText("LOBBY_ESPERANDO_COUNTDOWN"), maxCountdown);
                countdown = (playerCount == maxPlayers) ? maxCountdown / 2 : maxCountdown;

                matchCountdown = true;
            }
        }

        textMatch.gameObject.SetActive(!customRoom);

        CheckMapSelection();
    }

    /// <summary>
    /// The map panel is shown only to the master of a custom room, which SelectButtonMap uses to
    /// tell whether this client is hosting.
    /// </summary>
    private void CheckMapSelection()
    {
        panelMapSelection.SetActive(customRoom && PhotonNetwork.IsMasterClient);

        unlockedMapsRoom = new bool[maps.Length];
        
        // Verificar se possui o mapa disponível, não tem jeito melhor de fazer isso... :(
        bool[][] playerProperties = new bool[PhotonNetwork.PlayerList.Length][];

        var playerList = PhotonNetwork.PlayerList;

        for (int i = 0; i < playerProperties.Length; i++)
        {
            // Players whose properties have no maps array leave a null entry and add no unlocks.
            if (playerList[i].CustomProperties.ContainsKey("maps"))
                playerProperties[i] = playerList[i].CustomProperties["maps"] as bool[];
        }
        
        // Verificar quais estão desativados
        for (int i = 0; i < unlockedMapsRoom.Length; i++)
        {
            unlockedMapsRoom[i] = false;

            // Verificar se a soma de todos os jogadores que contém a informação para aquele mapa resulta em mais de 1
            for (int j = 0; j < playerList.Length; j++)
            {
                // A map counts as available if any player has it unlocked, and shorter arrays are
                // skipped by index. Example: [T,F,F] and [T,T,F] give [T,T,F].
                if (playerProperties[j] != null && i < playerProperties[j].Length && playerProperties[j][i])
                {
                    unlockedMapsRoom[i] = true;
                    break;
                }
            }
        }

        // Only custom rooms show the lock state, for the map the host has currently selected.
        if (customRoom)
        {
            UnlockButtonMap(unlockedMapsRoom[currentMap]);
        }
    }

    private void UnlockButtonMap(bool unlock)
    {
        lockedMapDisplay.SetActive(!unlock);
        imageButtonMap.color = (unlock) ? unlockedMapColor : lockedMapColor;
    }

    /// <summary>
    /// Moves controller focus in custom rooms: the host lands on the map button, and other players
    /// land on the first empty entry's invite button.
    /// </summary>
    public void SelectButtonMap(bool value)
    {
        if (value && customRoom)
        {
            if (panelMapSelection.activeSelf) // Verificar se sou o hoster
            {
                eventSystem.SetSelectedGameObject(buttonMap.gameObject);
            }
            else
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i].IsEmpty)
                    {
                        eventSystem.SetSelectedGameObject(entries[i].buttonInvite.gameObject);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a one-based scene number. It returns 1 before any map check has run.
    /// </summary>
    private int GetSelectedMapID()
    {
        if (unlockedMapsRoom == null) // Caso ainda não tenha sido calculado a seleção, mandar o padrão
            return 1;

        // In a custom room the host's map wins whenever any player has it unlocked.
        if(customRoom && unlockedMapsRoom[currentMap])
        {
            return currentMap + 1;
        }

        // Otherwise a random unlocked map is picked. Example: flags [T,F,T] give candidates 0 and
        // 2, so the result is 1 or 3.
        List<int> mapsAvailable = new List<int>();
        for (int i = 0; i < unlockedMapsRoom.Length; i++)
        {
            if (unlockedMapsRoom[i])
                mapsAvailable.Add(i);
        }

        // O máximo do Random.Range com inteiros é exclusivo
        return mapsAvailable[Random.Range(0, mapsAvailable.Count)] + 1; // A cena dos cenários começam com 1
    }

    private void SelectNextMap()
    {
        // Cycles forward and wraps: with three maps, index 2 goes back to 0. The lock state comes
        // from the latest CheckMapSelection result.
        currentMap = ++currentMap % maps.Length;
        imageButtonMap.sprite = maps[currentMap].spritePreview;
        UnlockButtonMap(unlockedMapsRoom[currentMap]);

        textMapNumber.text = (currentMap + 1).ToString();
    }

    private string GetSelectedRegion()
    {
        // A region is forced only when the Steam lobby already holds one or a friend join is in
        // progress.
        if(SteamLobby.Instance.InLobby || joiningFriend)
        {
            return SteamLobby.Instance.GetLobbyRegion();
        }

        return null;
    }

    #region Photon Callbacks

    /// <summary>
    /// Delegar troca de janela posterior a conexão ao Master, descentralizar quick match do custom lobby
    /// </summary>
    public override void OnConnectedToMaster()
    {
        // Offline mode also raises these callbacks, and the lobby ignores them here and in the
        // handlers below.
        if (PhotonNetwork.OfflineMode)
            return;

        textRegionConnected.text = network.CloudRegion;
        displayRegionConnected.SetActive(true);

        if (!joiningFriend)
        {
            textConnection.gameObject.SetActive(false);
            panelMatchSelection.SetActive(true);

            eventSystem.SetSelectedGameObject(buttonQuickMatch);
        }
        else
        {
            // Verificar se está na mesma região do amigo
            if(network.IsCurrentRegion(SteamLobby.Instance.GetLobbyRegion()))
            {
                CustomRoom();
            }
            else
            {
                Disconnect();
            }
        }
    }

    /// <summary>
    /// Ativar novos componentes após ter entrado na sala.
    /// </summary>
    public override void OnJoinedRoom()
    {
        if (PhotonNetwork.OfflineMode)
            return;

        // Adicionar local player
        AddNewPlayer(PhotonNetwork.LocalPlayer, false);

        // Carregar lista de players
        foreach (var item in PhotonNetwork.PlayerList)
        {
            if (!item.IsLocal)
                AddNewPlayer(item, false);
        }

        // Clearing joiningFriend below ends the friend-join sequence, so later disconnects no
        // longer trigger a reconnect.
        textConnection.gameObject.SetActive(false);

        panelMatchSelection.SetActive(false);
        entriesPanel.SetActive(true);

        navigationTab.ToggleTabs(true);
        selecaoPersonagem.ToggleCharacterSelection(true);

        joiningFriend = false;

        CheckTotalPlayers();
        // Called after CheckTotalPlayers, so the map panel's visibility used here is already
        // current.
        SelectButtonMap(true);
    }

    public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {
        if (PhotonNetwork.OfflineMode)
            return;

        // Only players arriving after the join get camera focus.
        AddNewPlayer(newPlayer, true);
        CheckTotalPlayers();
    }

    public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
    {
        if (PhotonNetwork.OfflineMode)
            return;

        RemovePlayer(otherPlayer);
        CheckTotalPlayers();
    }

    public override void OnPlayerPropertiesUpdate(Photon.Realtime.Player target, ExitGames.Client.Photon.Hashtable changedProps)
    {
        if (PhotonNetwork.OfflineMode)
            return;

        // Only the entry showing that actor redraws.
        for (int i = 0; i < entries.Length; i++)
        {
            if(entries[i].RefreshEntry(target))
            {
                break;
            }
        }

        // Quick matches skip CheckTotalPlayers here, so a property change does not restart the
        // countdown. Custom rooms recheck readiness and map unlocks.
        if (customRoom)
        {
            CheckTotalPlayers();
        }
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        if (PhotonNetwork.OfflineMode)
            return;

        // Receiving the master's one-based map number is what starts the match on this client.
        if(propertiesThatChanged.TryGetValue("startMatch", out object mapUpdated))
        {
            mapToLoad = (int)mapUpdated;
            StartMatch();
        }
    }

    /// <summary>
    /// Concerto que só deve acontecer quando a sala desconecta por completo.
    /// </summary>
    public override void OnLeftRoom()
    {
        if (PhotonNetwork.OfflineMode)
            return;

        // Leaving the Photon room of a custom match also leaves its Steam lobby.
        if(customRoom && SteamLobby.Instance != null)
        {
            SteamLobby.Instance.LeaveLobby();
        }
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        // During a friend join, a disconnect is part of changing region, so the client reconnects
        // straight away.
        if (joiningFriend)
        {
            Connect();
        }
    }

    #endregion

    #region Steam

    private void OnSteamLobbyCreated(string lobbyID)
    {
        // The host stores its Photon region on the Steam lobby so friends can compare regions,
        // then creates a Photon room named after the Steam lobby ID.
        SteamLobby.Instance.SetLobbyRegion(network.CloudRegion);
        network.CreateRoom(true, lobbyID);
    }

    private void OnSteamLobbyEnter(string lobbyID)
    {
        // Entering a Steam lobby matters only during a friend join, which then joins the Photon
        // room that has the lobby ID as its name.
        if (!joiningFriend)
            return;

        network.JoinRoom(lobbyID);
    }

    public void JoinFriendLobby(string lobbyID, string lobbyRegion)
    {
        // Four cases follow: already in that room cancels the join; in another room leaves it;
        // connected outside a room continues directly or disconnects to change region; otherwise a
        // fresh online connection starts.
        joiningFriend = true;

        if (!PhotonNetwork.OfflineMode && PhotonNetwork.InRoom)
        {
            if (PhotonNetwork.CurrentRoom.Name.Equals(lobbyID))
            {
                joiningFriend = false; // Se estiver na mesma sala ele cancela a conexão
                return;
            }
            else
            {
                // Leaving keeps the Photon connection. With joiningFriend still set, the return to
                // the master server leads into OnConnectedToMaster's friend-join branch.
                Disconnect();
            }
        }
        else if(!PhotonNetwork.OfflineMode && PhotonNetwork.IsConnectedAndReady)
        {
            if(network.IsCurrentRegion(lobbyRegion))
            {
                CustomRoom();
            }
            else
            {
                Disconnect();
            }
        }
        else
        {
            transitions.StartTransition("Joining Lobby");

            menuPrincipal.SetMultiplayer(true);
            PhotonNetwork.OfflineMode = false;

            InventarioRunas.Instance.SalvarInventario(true);
            selecaoPersonagem.AbrirSelecaoPersonagem(false);

            Connect();
        }
    }

    #endregion

    /// <summary>
    /// A player counts as ready only when onLobby exists and is true.
    /// </summary>
    private bool AllPlayerReady()
    {
        foreach (var item in PhotonNetwork.PlayerList)
        {
            if (!item.CustomProperties.TryGetValue(KEY_LOBBY_READY, out var obj) || !((bool)obj))
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// The static events would otherwise keep calling this lobby after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        SteamLobby.m_OnLobbyCreated -= OnSteamLobbyCreated;
        SteamLobby.m_OnLobbyEnter -= OnSteamLobbyEnter;

        SelecaoPersonagem.PersonagemSelecionado -= SetPlayerProperties;
        InventarioRunas.RunaSelecionada -= SetPlayerProperties;
        SkinSelection.SkinEquipped -= SetPlayerProperties;
    }
}
