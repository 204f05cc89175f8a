// Stand-in for Steamworks.NET's SteamMatchmaking: lobbies created, joined, left and described in memory.
using System.Collections.Generic;

namespace Steamworks {
    public enum ELobbyType { k_ELobbyTypeFriendsOnly = 1 }

    public struct LobbyCreated_t {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    // m_EChatRoomEnterResponse: 1 success, 2 the lobby does not exist, 4 full.
    public struct LobbyEnter_t {
        public ulong m_ulSteamIDLobby;
        public uint m_EChatRoomEnterResponse;
    }

    public struct GameLobbyJoinRequested_t {
        public CSteamID m_steamIDLobby;
        public CSteamID m_steamIDFriend;
    }

    public static class SteamMatchmaking {
        internal class Sala {
            public ulong id, dono;
            public int max;
            public readonly List<ulong> membros = new List<ulong>();
            public readonly Dictionary<string, string> dados = new Dictionary<string, string>();
        }

        internal static Sala Criar(ulong dono, int max) {
            var sala = new Sala { id = 109775240000000000 + SteamStandIn.NovoId(), dono = dono, max = max };
            sala.membros.Add(dono);
            SteamStandIn.lobbies[sala.id] = sala;
            return sala;
        }

        // Creating also enters the lobby (LobbyEnter_t as a callback).
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers) {
            // The lobby type is ignored, so every lobby here acts the same, whereas Steam uses it
            // to decide who may find and join the lobby.
            Sala sala = Criar(SteamStandIn.LocalId, cMaxMembers);
            SteamAPICall_t call = SteamStandIn.Postar(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = sala.id });
            SteamStandIn.Postar(new LobbyEnter_t { m_ulSteamIDLobby = sala.id, m_EChatRoomEnterResponse = 1 }, false);
            return call;
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby) {
            uint resposta = 1;
            if (!SteamStandIn.lobbies.TryGetValue(steamIDLobby.m_SteamID, out Sala sala)) resposta = 2;
            else if (!sala.membros.Contains(SteamStandIn.LocalId)) {
                if (sala.membros.Count >= sala.max) resposta = 4;
                else sala.membros.Add(SteamStandIn.LocalId);
            }
            return SteamStandIn.Postar(new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = resposta });
        }

        // The owner's leaving passes the lobby to the next member; the last one out closes it.
        public static void LeaveLobby(CSteamID steamIDLobby) {
            if (!SteamStandIn.lobbies.TryGetValue(steamIDLobby.m_SteamID, out Sala sala)) return;
            sala.membros.Remove(SteamStandIn.LocalId);
            if (sala.membros.Count == 0) SteamStandIn.lobbies.Remove(sala.id);
            else if (sala.dono == SteamStandIn.LocalId) sala.dono = sala.membros[0];
        }

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue) {
            if (!SteamStandIn.lobbies.TryGetValue(steamIDLobby.m_SteamID, out Sala sala) || sala.dono != SteamStandIn.LocalId) return false;
            sala.dados[pchKey] = pchValue;
            return true;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) {
            return SteamStandIn.lobbies.TryGetValue(steamIDLobby.m_SteamID, out Sala sala) && sala.dados.TryGetValue(pchKey, out string v) ? v : "";
        }
    }
}
