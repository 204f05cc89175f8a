// The menu's online lobby: Lobby with its NetworkManager, the player entries and the lobby's characters.
using UnityEngine;
using UnityEngine.EventSystems;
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
            lobby.characters = Objetos("PersonagemLobby", Personagens.Length);
            lobby.entriesPanel = Ui("Lobby", canvas);
            lobby.entries = new LobbyEntry[lobby.maxPlayers];
            for (int i = 0; i < lobby.entries.Length; i++) {
                lobby.entries[i] = Preencher(Add<LobbyEntry>("LobbyEntry" + i, lobby.entriesPanel.transform));
                Ui("Convidar", lobby.entries[i].transform, typeof(Button));
            }
            return lobby;
        }
    }
}
