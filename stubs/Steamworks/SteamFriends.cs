// Stand-in for Steamworks.NET's CSteamID, SteamUser and SteamFriends: names come from the stand-in's users.
using UnityEngine;

namespace Steamworks {
    public struct CSteamID {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
        public override bool Equals(object o) => o is CSteamID c && c.m_SteamID == m_SteamID;
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public override string ToString() => m_SteamID.ToString();
    }

    public static class SteamUser {
        public static CSteamID GetSteamID() => new CSteamID(SteamStandIn.LocalId);
    }

    public static class SteamFriends {
        public static string GetPersonaName() => SteamStandIn.LocalName;

        public static string GetFriendPersonaName(CSteamID steamIDFriend) {
            if (steamIDFriend.m_SteamID == SteamStandIn.LocalId) return SteamStandIn.LocalName;
            return SteamStandIn.nomes.TryGetValue(steamIDFriend.m_SteamID, out string nome) ? nome : "[unknown]";
        }

        public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby) {
            // Only logs, where Steam would open its overlay's invite dialog.
            Debug.Log("[Steamworks] Overlay: invite friends to lobby " + steamIDLobby);
        }
    }
}
