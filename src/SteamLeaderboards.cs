/*
 * Keeps a Steam leaderboard of rounds from one persistent instance. Start looks it up, creating it
 * if it is absent. Uploads and downloads asked for before the handle is known are remembered as
 * flags, or as the highest pending score, and OnLeaderboardFound replays them in this order:
 * upload, top entries, player entry. Each call result goes to its own handler, which stores
 * LeaderboardEntries or RankJogadorAtual and raises OnAtualizarScore or OnAtualizarUserScore with
 * success or failure. After a failed lookup, the next request searches again.
 */
using System;
using UnityEngine;
using Steamworks;

/// <summary>
/// Leaderboard de rounds no Steam: envia o melhor round alcançado e baixa os primeiros registros e a
/// posição do jogador.
/// </summary>
public class SteamLeaderboards : MonoBehaviour
{
    public static SteamLeaderboards Instance;

    // O bool diz se o download deu certo.
    public static event Action<bool> OnAtualizarScore;
    public static event Action<bool> OnAtualizarUserScore;

    [Header("Leaderboard")]
    public string nomeLeaderboard = "Rounds";
    public int maxRegistros = 10;

    public LeaderboardEntry_t[] LeaderboardEntries { get; private set; } = new LeaderboardEntry_t[0];

    // -1: o jogador não tem posição.
    public int RankJogadorAtual { get; private set; } = -1;

    private SteamLeaderboard_t leaderboard;
    /// <summary>
    /// True once the leaderboard handle is valid; every request checks it before calling Steam.
    /// </summary>
    private bool encontrado;
    /// <summary>
    /// Stops a second lookup while one is in flight; OnLeaderboardFound clears it whatever the
    /// outcome.
    /// </summary>
    private bool procurando;

    // Pedidos feitos antes de o leaderboard ser encontrado.
    private bool baixarScores;
    private bool baixarUserScore;
    private int scorePendente = -1;

    private CallResult<LeaderboardFindResult_t> findResult;
    private CallResult<LeaderboardScoreUploaded_t> uploadResult;
    private CallResult<LeaderboardScoresDownloaded_t> scoresResult;
    private CallResult<LeaderboardScoresDownloaded_t> userScoreResult;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        findResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
        uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnScoreUploaded);
        scoresResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnScoresDownloaded);
        userScoreResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnUserScoreDownloaded);
    }

    private void Start()
    {
        ProcurarLeaderboard();
    }

    private void ProcurarLeaderboard()
    {
        if (!SteamManager.Initialized || procurando)
            return;

        procurando = true;
        findResult.Set(SteamUserStats.FindOrCreateLeaderboard(nomeLeaderboard, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
    }

    private void OnLeaderboardFound(LeaderboardFindResult_t resultado, bool falhaIO)
    {
        procurando = false;
        // m_bLeaderboardFound is a byte flag, so 0 means no leaderboard even when the IO
        // succeeded.
        encontrado = !falhaIO && resultado.m_bLeaderboardFound != 0;

        if (!encontrado)
        {
            Debug.LogWarning("[SteamLeaderboards] Leaderboard não encontrado: " + nomeLeaderboard);

            // Pending downloads are failed now, but scorePendente is kept, so the next upload or
            // download starts a new lookup and still sends that score.
            if (baixarScores)
            {
                baixarScores = false;
                OnAtualizarScore?.Invoke(false);
            }

            if (baixarUserScore)
            {
                baixarUserScore = false;
                OnAtualizarUserScore?.Invoke(false);
            }
            return;
        }

        leaderboard = resultado.m_hSteamLeaderboard;

        // The pending score goes first so the downloads below already count it.
        if (scorePendente >= 0)
            UploadScore(scorePendente);

        if (baixarScores)
            DownloadScores();

        if (baixarUserScore)
            DownloadUserScore();
    }

    /// <summary>
    /// Baixar os primeiros maxRegistros; responde por OnAtualizarScore.
    /// </summary>
    public void DownloadScores()
    {
        if (!SteamManager.Initialized)
        {
            OnAtualizarScore?.Invoke(false);
            return;
        }

        if (!encontrado)
        {
            baixarScores = true;
            ProcurarLeaderboard();
            return;
        }

        baixarScores = false;
        // Global ranks start at 1, so 1 to maxRegistros asks for the top rows: ranks 1 to 10 with
        // the default.
        scoresResult.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, maxRegistros));
    }

    /// <summary>
    /// Baixar só o registro do jogador; responde por OnAtualizarUserScore.
    /// </summary>
    public void DownloadUserScore()
    {
        if (!SteamManager.Initialized)
        {
            OnAtualizarUserScore?.Invoke(false);
            return;
        }

        if (!encontrado)
        {
            baixarUserScore = true;
            ProcurarLeaderboard();
            return;
        }

        baixarUserScore = false;
        // AroundUser with a range of 0 to 0 asks for only the player's own row;
        // OnUserScoreDownloaded checks that the row it gets belongs to the player.
        userScoreResult.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0));
    }

    /// <summary>
    /// Steam keeps only the player's best score.
    /// </summary>
    public void UploadScore(int score)
    {
        if (!SteamManager.Initialized)
            return;

        if (!encontrado)
        {
            // Only the best pending score is kept. Uploads of 12 and then 9 before the lookup
            // leave 12, which OnLeaderboardFound sends; since -1 means none is pending, any score
            // of 0 or more replaces it.
            scorePendente = Mathf.Max(scorePendente, score);
            ProcurarLeaderboard();
            return;
        }

        scorePendente = -1;
        // KeepBest makes Steam keep the higher score, so sending a lower round leaves the board
        // unchanged.
        uploadResult.Set(SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0));
    }

    private void OnScoreUploaded(LeaderboardScoreUploaded_t resultado, bool falhaIO)
    {
        if (falhaIO || resultado.m_bSuccess == 0)
        {
            Debug.LogWarning("[SteamLeaderboards] Falha ao enviar o score.");
            return;
        }

        // The new global rank comes with the upload result, so OnAtualizarUserScore listeners get
        // it without a DownloadUserScore call; a failed upload raises no event.
        RankJogadorAtual = resultado.m_nGlobalRankNew;
        OnAtualizarUserScore?.Invoke(true);
    }

    private void OnScoresDownloaded(LeaderboardScoresDownloaded_t resultado, bool falhaIO)
    {
        if (falhaIO)
        {
            OnAtualizarScore?.Invoke(false);
            return;
        }

        // Leaderboard has only maxRegistros rows.
        LeaderboardEntry_t[] registros = new LeaderboardEntry_t[Mathf.Min(resultado.m_cEntryCount, maxRegistros)];

        // The new array is filled before it replaces LeaderboardEntries, so readers never see it
        // half-filled; with 0 rows it becomes empty and the event still reports success.
        for (int i = 0; i < registros.Length; i++)
            SteamUserStats.GetDownloadedLeaderboardEntry(resultado.m_hSteamLeaderboardEntries, i, out registros[i], null, 0);

        LeaderboardEntries = registros;
        OnAtualizarScore?.Invoke(true);
    }

    private void OnUserScoreDownloaded(LeaderboardScoresDownloaded_t resultado, bool falhaIO)
    {
        if (falhaIO)
        {
            OnAtualizarUserScore?.Invoke(false);
            return;
        }

        // Reset first, so no row, a failed read or another user's row all leave -1, and the event
        // still reports success.
        RankJogadorAtual = -1;

        if (resultado.m_cEntryCount > 0 && SteamUserStats.GetDownloadedLeaderboardEntry(resultado.m_hSteamLeaderboardEntries, 0, out LeaderboardEntry_t registro, null, 0)
            && registro.m_steamIDUser == SteamUser.GetSteamID())
        {
            RankJogadorAtual = registro.m_nGlobalRank;
        }

        OnAtualizarUserScore?.Invoke(true);
    }
}
