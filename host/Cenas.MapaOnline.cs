// The map's online parts beside the HUD: the popup MultiplayerEvents opens when the connection drops, and the ping.
using UnityEngine;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        // Under the LoadLevel the popup's button calls, outside the HUD that the game over hides.
        static void MapaOnline(LoadLevel loadLevel, GameObject hud) {
            var eventos = Add<MultiplayerEvents>("MultiplayerEvents", loadLevel.transform);
            eventos.disconnectedPopup = Add<UIBeautify>("PopUpDesconectado", eventos.transform);
            eventos.buttonMainMenu = Add<Button>("DesconectadoMenu", eventos.disconnectedPopup.transform);
            eventos.disconnectedPopup.gameObject.SetActive(false);
            var ping = Add<PingDisplay>("Ping", hud.transform);
            ping.pingText = Add<Text>("PingTexto", ping.transform);
        }
    }
}
