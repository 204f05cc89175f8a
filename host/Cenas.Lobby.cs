// The menu's online lobby: Lobby with its NetworkManager, the player entries and the lobby's characters.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        static Lobby Lobby(MenuPrincipal menu, SelecaoPersonagem selecaoPersonagem, SelecaoMapa selecaoMapa, InventarioRunas inventario, Transform canvas) {
            var lobby = Add<Lobby>("Lobby");
            lobby.network = Add<NetworkManager>("NetworkManager");
            lobby.network.lobby = lobby;
            lobby.selecaoPersonagem = selecaoPersonagem;
            lobby.selecaoMapa = selecaoMapa;
            lobby.inventario = inventario;
            lobby.menuPrincipal = menu;
            lobby.eventSystem = menu.eventSystem;
            lobby.maps = selecaoMapa.mapas;
            // The models shown for remote players: prefabs with a renderer for the skin and the not-ready material.
            lobby.characters = new GameObject[Personagens.Length];
            for (int i = 0; i < Personagens.Length; i++)
                lobby.characters[i] = Prefab<SkinnedMeshRenderer>("Lobby/" + Personagens[i]).gameObject;
            var transicao = new UIBeautifyEvent { name = "Joining Lobby", action = new UnityEvent() };
            lobby.transitions = Add<UIBeautifyTransitions>("Transicoes");
            lobby.transitions.transitions = new[] { transicao };

            // The connection, match type and room widgets (wired by Lobby.Start: cancel, start and map).
            lobby.buttonConnect = Botao("LobbyConectar", canvas, () => { menu.SetMultiplayer(true); menu.Jogar(); }).GetComponent<Button>();
            Rotulo(lobby.buttonConnect.gameObject, "LOBBY_CONECTAR");
            lobby.buttonCancel = Ui("LobbyCancelar", canvas, typeof(Button)).GetComponent<Button>();
            Rotulo(lobby.buttonCancel.gameObject, "LOBBY_CANCELAR");
            lobby.textConnection = Add<Text>("textConnection", canvas);
            lobby.displayRegionConnected = Ui("Regiao", canvas);
            lobby.textRegionConnected = Add<Text>("textRegionConnected", lobby.displayRegionConnected.transform);
            lobby.panelMatchSelection = Ui("SelecaoPartida", canvas);
            lobby.buttonQuickMatch = Botao("LobbyPartidaRapida", lobby.panelMatchSelection.transform, lobby.QuickMatch);
            Rotulo(lobby.buttonQuickMatch, "LOBBY_PARTIDA_RAPIDA");
            Rotulo(Botao("LobbySalaPrivada", lobby.panelMatchSelection.transform, lobby.CustomRoom), "LOBBY_SALA_PRIVADA");
            lobby.textMatch = Add<Text>("textMatch", canvas);
            lobby.buttonStartCustom = Ui("LobbyIniciar", canvas, typeof(Button)).GetComponent<Button>();
            Rotulo(lobby.buttonStartCustom.gameObject, "LOBBY_INICIAR");
            lobby.panelMapSelection = Ui("SelecaoMapaLobby", canvas);
            lobby.buttonMap = Ui("LobbyMapa", lobby.panelMapSelection.transform, typeof(Button)).GetComponent<Button>();
            lobby.imageButtonMap = Add<Image>("Imagem", lobby.buttonMap.transform);
            lobby.textMapNumber = Add<Text>("textMapNumber", lobby.buttonMap.transform);
            lobby.lockedMapDisplay = Ui("MapaBloqueado", lobby.buttonMap.transform);
            Rotulo(lobby.lockedMapDisplay, "LOBBY_MAPA_BLOQUEADO");
            foreach (Component c in new Component[] { lobby.buttonCancel, lobby.textConnection, lobby.displayRegionConnected.transform,
                lobby.textMatch, lobby.buttonStartCustom })
                c.gameObject.SetActive(false);

            // One entry for each player the room holds: its character models, the three rune slots, the invite button and the nickname.
            lobby.entriesPanel = Ui("Lobby", canvas);
            lobby.entries = new LobbyEntry[lobby.maxPlayers];
            for (int i = 0; i < lobby.entries.Length; i++) {
                LobbyEntry e = Add<LobbyEntry>("LobbyEntry" + i, lobby.entriesPanel.transform);
                e.lobby = lobby;
                // The model stands in the world before the lobby camera, not under the entries panel that the lobby hides.
                e.pivot = Obj("PivotLobby" + i).transform;
                e.characters = new GameObject[Personagens.Length];
                for (int j = 0; j < Personagens.Length; j++) (e.characters[j] = Ui(Personagens[j], e.transform)).SetActive(false);
                e.runeSlots = new Image[3];
                for (int j = 0; j < 3; j++) e.runeSlots[j] = Add<Image>("Runa" + j, e.transform);
                e.buttonInvite = Ui("Convidar", e.transform, typeof(Button)).GetComponent<Button>();
                Rotulo(e.buttonInvite.gameObject, "LOBBY_CONVIDAR");
                // The nickname over the model: a panel that pops in and out, turned to the camera.
                e.canvasNicknameHUD = Ui("NicknameHUD", e.transform).transform;
                e.nicknameHUD = Add<UIBeautify>("Painel", e.canvasNicknameHUD);
                e.textNicknameHUD = Add<Text>("textNicknameHUD", e.nicknameHUD.transform);
                e.nicknameHUD.gameObject.SetActive(false);
                lobby.entries[i] = Preencher(e);
            }
            return lobby;
        }
    }
}
