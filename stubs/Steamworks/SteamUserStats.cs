// Stand-in for Steamworks.NET's SteamUserStats: leaderboards (sorted descending, ranks from 1) and achievements kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks {
    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending = 2 }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric = 1 }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1 }

    public struct LeaderboardEntry_t {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct LeaderboardFindResult_t {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t {
        public byte m_bSuccess;
        public int m_nGlobalRankNew;
    }

    public struct LeaderboardScoresDownloaded_t {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct UserStatsReceived_t {
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public static class SteamUserStats {
        internal class Placar {
            public string nome;
            public ulong id;
            public readonly List<(ulong usuario, int score)> linhas = new List<(ulong, int)>();

            // Keeps the user's best; a tie ranks below those who reached the score first. Returns the rank.
            public int Enviar(ulong usuario, int score) {
                int i = linhas.FindIndex(l => l.usuario == usuario);
                if (i >= 0) {
                    if (linhas[i].score >= score) return i + 1;
                    linhas.RemoveAt(i);
                }
                int pos = linhas.FindIndex(l => l.score < score);
                if (pos < 0) pos = linhas.Count;
                linhas.Insert(pos, (usuario, score));
                return pos + 1;
            }
        }

        internal static Placar Achar(string nome) {
            Placar p = SteamStandIn.placares.Find(x => x.nome == nome);
            if (p == null) SteamStandIn.placares.Add(p = new Placar { nome = nome, id = SteamStandIn.NovoId() });
            return p;
        }

        static Placar Buscar(SteamLeaderboard_t h) => SteamStandIn.placares.Find(x => x.id == h.m_SteamLeaderboard);

        /// <summary>
        /// The sort method and display type are ignored: every board here sorts descending, and the
        /// result always reports the board as found.
        /// </summary>
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType) {
            var h = new SteamLeaderboard_t { m_SteamLeaderboard = Achar(pchLeaderboardName).id };
            return SteamStandIn.Postar(new LeaderboardFindResult_t { m_hSteamLeaderboard = h, m_bLeaderboardFound = 1 });
        }

        /// <summary>
        /// The upload method and the score details are ignored: only a better score replaces the
        /// old one, and no details are stored.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount) {
            int rank = Buscar(hSteamLeaderboard).Enviar(SteamStandIn.LocalId, nScore);
            return SteamStandIn.Postar(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_nGlobalRankNew = rank });
        }

        // Global: ranks nRangeStart..nRangeEnd; GlobalAroundUser: offsets from the local user's rank (none if unranked).
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) {
            var linhas = Buscar(hSteamLeaderboard).linhas;
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser) {
                int meu = linhas.FindIndex(l => l.usuario == SteamStandIn.LocalId) + 1;
                nRangeStart = meu == 0 ? 1 : meu + nRangeStart;
                nRangeEnd = meu == 0 ? 0 : meu + nRangeEnd;
            }
            var entradas = new List<LeaderboardEntry_t>();
            for (int r = Math.Max(nRangeStart, 1); r <= Math.Min(nRangeEnd, linhas.Count); r++)
                entradas.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(linhas[r - 1].usuario), m_nGlobalRank = r, m_nScore = linhas[r - 1].score });
            ulong h = SteamStandIn.NovoId();
            SteamStandIn.downloads[h] = entradas.ToArray();
            return SteamStandIn.Postar(new LeaderboardScoresDownloaded_t {
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = h },
                m_cEntryCount = entradas.Count
            });
        }

        /// <summary>
        /// pDetails is never filled, whereas Steam copies up to cDetailsMax stored details into it.
        /// </summary>
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax) {
            pLeaderboardEntry = default;
            if (!SteamStandIn.downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out var entradas) || index < 0 || index >= entradas.Length) return false;
            pLeaderboardEntry = entradas[index];
            return true;
        }

        // The stats arrive at once; UserStatsReceived_t announces them.
        public static bool RequestCurrentStats() {
            if (!SteamStandIn.running) return false;
            SteamStandIn.statsCarregados = true;
            SteamStandIn.Postar(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.GetSteamID() }, false);
            return true;
        }

        /// <summary>
        /// Any name counts as a valid achievement here once stats are loaded; Steam returns false
        /// for a name not defined for the app.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved) {
            pbAchieved = SteamStandIn.conquistas.Contains(pchName);
            return SteamStandIn.statsCarregados;
        }

        public static bool SetAchievement(string pchName) {
            if (!SteamStandIn.statsCarregados) return false;
            SteamStandIn.conquistas.Add(pchName);
            return true;
        }

        /// <summary>
        /// No UserStatsStored_t or UserAchievementStored_t callback is posted, unlike Steam, which
        /// reports the store asynchronously.
        /// </summary>
        public static bool StoreStats() {
            if (!SteamStandIn.statsCarregados) return false;
            foreach (string c in SteamStandIn.conquistas)
                if (SteamStandIn.conquistasGravadas.Add(c)) Debug.Log("[Steamworks] Achievement stored: " + c);
            return true;
        }
    }
}
