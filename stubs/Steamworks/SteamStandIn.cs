// Stand-in for the Steam client and servers behind Steamworks.NET: one local user, the data kept in memory, and hooks for what only the overlay or other users can do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks {
    public static class SteamStandIn {
        // Set before the game starts to play without Steam (SteamAPI.Init returns false).
        public static bool InitFails;
        public static string LocalName = "Player";

        internal const ulong LocalId = 76561198000000001;
        internal static bool running, statsCarregados;
        internal static ulong ultimoId, ultimaCall;
        internal static readonly List<(ulong, object)> fila = new List<(ulong, object)>();
        internal static readonly Dictionary<ulong, Action<object>> aguardando = new Dictionary<ulong, Action<object>>();
        internal static readonly List<(Type, Action<object>)> ouvintes = new List<(Type, Action<object>)>();
        internal static readonly Dictionary<ulong, string> nomes = new Dictionary<ulong, string>();
        internal static readonly List<SteamUserStats.Placar> placares = new List<SteamUserStats.Placar>();
        internal static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        internal static readonly HashSet<string> conquistas = new HashSet<string>(), conquistasGravadas = new HashSet<string>();
        internal static readonly Dictionary<ulong, SteamMatchmaking.Sala> lobbies = new Dictionary<ulong, SteamMatchmaking.Sala>();

        static SteamStandIn() { EngineHost.WorldReset += Reset; }

        // A world reset is a fresh process: nothing is kept.
        static void Reset() {
            SteamAPI.Shutdown();
            InitFails = false;
            LocalName = "Player";
            ultimoId = ultimaCall = 0;
            nomes.Clear(); placares.Clear(); downloads.Clear(); conquistas.Clear(); conquistasGravadas.Clear(); lobbies.Clear();
        }

        internal static ulong NovoId() => ++ultimoId;

        // Queues a callback (call 0) or the result of a new API call.
        internal static SteamAPICall_t Postar(object dado, bool comCall = true) {
            ulong call = comCall ? ++ultimaCall : 0;
            fila.Add((call, dado));
            return new SteamAPICall_t { m_SteamAPICall = call };
        }

        // Another Steam user, for leaderboards and lobbies.
        public static CSteamID AddUser(string name) {
            var id = new CSteamID(LocalId + NovoId());
            nomes[id.m_SteamID] = name;
            return id;
        }

        // A score uploaded by another user (kept if better).
        public static void AddScore(string leaderboard, CSteamID user, int score) {
            SteamUserStats.Achar(leaderboard).Enviar(user.m_SteamID, score);
        }

        // A lobby owned by another user; data given as key, value, key, value...
        public static CSteamID AddLobby(CSteamID owner, int maxMembers, params string[] data) {
            var sala = SteamMatchmaking.Criar(owner.m_SteamID, maxMembers);
            for (int i = 0; i + 1 < data.Length; i += 2) sala.dados[data[i]] = data[i + 1];
            return new CSteamID(sala.id);
        }

        // The local user accepts a friend's invite in the overlay.
        public static void AcceptInvite(CSteamID lobby, CSteamID friend) {
            Debug.Log("[Steamworks] Invite accepted to lobby " + lobby);
            Postar(new GameLobbyJoinRequested_t { m_steamIDLobby = lobby, m_steamIDFriend = friend }, false);
        }

        public static bool AchievementStored(string name) => conquistasGravadas.Contains(name);
    }
}
