// The host's commands, one a line: clicar NOME (a button, or a toggle), acao NOME [x y] [DISPOSITIVO], esperar SEGUNDOS, tela, sair; online: remoto, remover, instanciar, evento, queda; Steam: convite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
    public static class Comandos {
        // Returns false when the host must end.
        public static bool Executar(string linha) {
            string[] p = linha.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return true;
            switch (p[0]) {
                case "sair": return false;
                case "esperar": EngineHost.RunSeconds(float.Parse(p[1], CultureInfo.InvariantCulture)); break;
                case "clicar": Clicar(string.Join(" ", p.Skip(1))); break;
                case "acao": Acao(p[1], p.Length > 3 ? new Vector2(Num(p[2]), Num(p[3])) : (Vector2?)null, p.Length % 2 == 1 ? p[p.Length - 1] : null); break;
                case "tela": Console.Write(Tela()); break;
                case "remoto": Remoto(p[1], p.Skip(2)); break;
                case "remover": Remover(p[1]); break;
                case "instanciar": Instanciar(p[1], p[2]); break;
                case "evento": StandInServer.SendEvent(byte.Parse(p[1]), null); break;
                case "queda": Queda(p[1]); break;
                case "convite": Convite(p[1], p.Length > 2 ? p[2] : StandInServer.BestRegion); break;
                default: Console.WriteLine("Unknown command: " + p[0]); break;
            }
            EngineHost.RunFrame();
            return true;
        }

        public static bool Clicar(string nome) {
            // NOME#N: the N-th of the objects of that name (SkinSlot(Clone)#2).
            int n = nome.Contains('#') ? int.Parse(nome.Substring(nome.IndexOf('#') + 1)) - 1 : 0;
            if (nome.Contains('#')) nome = nome.Substring(0, nome.IndexOf('#'));
            Button b = UnityEngine.Object.FindObjectsOfType<Button>().Where(x => x.name == nome && x.enabled).Skip(n).FirstOrDefault();
            // A toggle of that name is switched, as a click on it does.
            Toggle t = b == null ? UnityEngine.Object.FindObjectsOfType<Toggle>().Where(x => x.name == nome && x.enabled).Skip(n).FirstOrDefault() : null;
            // As Unity's pointer, the click passes by a control that is not interactable (itself or under its CanvasGroup), and selects what it presses.
            Selectable s = (Selectable)b ?? t;
            if (s == null || !s.IsInteractable()) { Console.WriteLine("No active button named " + nome); return false; }
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(s.gameObject);
            if (t != null) t.isOn = !t.isOn; else b.onClick.Invoke();
            return true;
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Performs an input action of the local player (or of the menu's map): a press and release, or with a value held
        // until the value 0 0 releases it; from the device of the layout named last (acao Look 0 1 Gamepad), or the N-th of
        // that layout (Gamepad#2), connected on first use: the action of the player paired to it, or PlayerControllerManager's Join.
        public static bool Acao(string nome, Vector2? valor = null, string dispositivo = null) {
            InputDevice d = dispositivo == null ? null : Dispositivo(dispositivo.Split('#')[0], dispositivo.Contains('#') ? int.Parse(dispositivo.Split('#')[1]) : 1);
            PlayerInput p = (d != null ? PlayerInput.FindFirstPairedToDevice(d) : null) ?? PlayerInput.all.FirstOrDefault();
            InputAction a = p != null ? p.actions.FindAction(nome) : null;
            if (a == null || !a.enabled) a = Cenas.Acoes().FindActionMap("Menu").FindAction(nome);
            if (a == null && PlayerControllerManager.Instance != null && typeof(PlayerControllerManager).GetField("joinAction", BindingFlags.Instance
                | BindingFlags.NonPublic).GetValue(PlayerControllerManager.Instance) is InputActionProperty j && j.action.name == nome) a = j.action;
            if (a == null) { Console.WriteLine("No action named " + nome); return false; }
            if (valor == Vector2.zero) { a.Simulate(InputActionPhase.Canceled, Vector2.zero, d); return true; }
            a.Simulate(InputActionPhase.Started, valor, d);
            a.Simulate(InputActionPhase.Performed, valor, d);
            if (valor == null) a.Simulate(InputActionPhase.Canceled, null, d);
            return true;
        }

        static InputDevice Dispositivo(string layout, int n) {
            List<InputDevice> l = InputSystem.devices.Where(x => x.layout == layout).ToList();
            while (l.Count < n) l.Add(InputSystem.AddDevice(layout));
            return l[n - 1];
        }

        public static string Tela() {
            string s = "[" + SceneManager.GetActiveScene().name + "]\n";
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text)) s += t.name + ": " + t.text + "\n";
            // In a match: where each player stands and with which control scheme, whether the cursor shows, how many enemies are about.
            foreach (GameObject j in GameObject.FindGameObjectsWithTag("Player"))
                s += j.name + ": " + j.transform.position + (j.GetComponent<PlayerInput>() is PlayerInput pi ? " " + pi.currentControlScheme : "") + "\n";
            if (PlayerInput.all.Count > 0) s += "Cursor: " + (Cursor.visible ? "visible" : "hidden") + "\n";
            int inimigos = GameObject.FindGameObjectsWithTag("Inimigo").Count(i => i.GetComponent<VidaInimigo>() is VidaInimigo v && !v.estaMorto);
            if (inimigos > 0) s += "Inimigos: " + inimigos + "\n";
            // Online: what each view's owner last wrote to the server (InimigoManager's grid: a row an enemy).
            foreach (var kv in StandInServer.Serialized.Where(kv => kv.Key && kv.Key.gameObject.activeInHierarchy))
                s += "Servidor, " + kv.Key.name + ": " + string.Join(" ", kv.Value.Select(v => v is byte[] b ? SendMap.Deserialize<float[,]>(b).GetLength(0) + " posicoes" : v is int[] ids ? "ids " + string.Join(",", ids) : v)) + "\n";
            return s;
        }

        // Another client joins the current room with its nickname and properties (chave=valor: a number, true/false, or a
        // list a,b,c), or sets them when it is there; in no room, it opens a public room as its master, for the local client to join.
        public static Player Remoto(string nome, IEnumerable<string> props) {
            var h = new Hashtable();
            foreach (string[] kv in props.Select(x => x.Split('=', 2))) h[kv[0]] = Valor(kv[1]);
            Player p = Jogador(nome, false);
            if (p != null) p.SetCustomProperties(h);
            else if (PhotonNetwork.InRoom) p = StandInServer.AddRemotePlayer(nome, h);
            else {
                p = StandInServer.CreateRoom(Guid.NewGuid().ToString(), new RoomOptions { MaxPlayers = 4 }, nome).Players[1];
                foreach (var kv in h) p.CustomProperties[kv.Key] = kv.Value;
            }
            return p;
        }

        static Player Jogador(string nome, bool avisar = true) {
            Player p = PhotonNetwork.PlayerList.FirstOrDefault(x => x.NickName == nome && !x.IsLocal);
            if (p == null && avisar) Console.WriteLine("No remote player named " + nome + " here yet");
            return p;
        }

        static object Valor(string v) {
            if (v.Contains(',')) {
                string[] a = v.Split(',');
                return a.All(x => bool.TryParse(x, out _)) ? a.Select(bool.Parse).ToArray() : (object)a;
            }
            if (int.TryParse(v, out int i)) return i;
            return bool.TryParse(v, out bool b) ? b : v;
        }

        // That other client leaves the current room.
        public static void Remover(string nome) {
            if (Jogador(nome) is Player p) StandInServer.RemoveRemotePlayer(p);
        }

        // That other client instantiates a prefab through PhotonNetwork: in a map, at the spawn of its actor number.
        static void Instanciar(string nome, string prefab) {
            if (!(Jogador(nome) is Player p)) return;
            Transform spawn = PlayerManager.Instance ? PlayerManager.Instance.pontosSpawnJogador[p.ActorNumber - 1] : null;
            StandInServer.Instantiate(p, prefab, spawn ? spawn.position : Vector3.zero, spawn ? spawn.rotation : Quaternion.identity);
        }

        // The connection drops with that cause (ClientTimeout, ServerTimeout...).
        static void Queda(string causa) {
            if (Enum.TryParse(causa, out DisconnectCause c)) StandInServer.DropConnection(c);
            else Console.WriteLine("No disconnect cause named " + causa);
        }

        // A friend's invite accepted in the Steam overlay: the friend's Steam lobby, with its Photon region, and the hidden
        // room the friend opened under the lobby id.
        public static CSteamID Convite(string nome, string regiao) {
            CSteamID amigo = SteamStandIn.AddUser(nome);
            CSteamID lobby = SteamStandIn.AddLobby(amigo, 4, "region", regiao);
            StandInServer.CreateRoom(lobby.ToString(), new RoomOptions { MaxPlayers = 4, IsVisible = false }, nome);
            Console.WriteLine("Steam lobby " + lobby + " of " + nome + ", region " + regiao);
            SteamStandIn.AcceptInvite(lobby, amigo);
            return lobby;
        }
    }
}
