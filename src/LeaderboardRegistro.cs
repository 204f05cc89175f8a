/*
 * Writes one leaderboard entry into a row: the global rank, the Steam persona name of the entry's
 * user, the entry's score in the round text and the background color chosen by the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class LeaderboardRegistro : MonoBehaviour
{
    public Text rankText;
    public Text nomeText;
    public Text roundText;

    public Image imagemFundo;

    public void SetRegistro(LeaderboardEntry_t registro, Color entryColor)
    {
        rankText.text = registro.m_nGlobalRank.ToString();
        nomeText.text = SteamFriends.GetFriendPersonaName(registro.m_steamIDUser);
        roundText.text = registro.m_nScore.ToString();

        imagemFundo.color = entryColor;
    }
}
