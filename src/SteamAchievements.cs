/*
 * Sends achievement unlocks to Steam from one persistent instance. Start asks Steam for the
 * player's stats, and until a successful reply arrives UnlockAchievement only queues each key
 * once. OnUserStatsReceived then sets the flag and replays the queue through UnlockAchievement,
 * which from then on sets and stores each achievement. When Steam is not initialized, unlocks are
 * dropped and not queued.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

/// <summary>
/// Repassa as conquistas liberadas para o Steam.
/// </summary>
public class SteamAchievements : MonoBehaviour
{
    public static SteamAchievements Instance;

    /// <summary>
    /// Set only by a successful stats reply for this user, and never cleared.
    /// </summary>
    private bool statsRecebidos;

    // Conquistas liberadas antes de o Steam entregar os stats do jogador.
    private readonly List<string> pendentes = new List<string>();

    private Callback<UserStatsReceived_t> statsCallback;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        statsCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
    }

    private void Start()
    {
        // SetAchievement fails until the current stats have arrived.
        if (SteamManager.Initialized)
            SteamUserStats.RequestCurrentStats();
    }

    public void UnlockAchievement(string key)
    {
        if (!SteamManager.Initialized)
            return;

        if (!statsRecebidos)
        {
            if (!pendentes.Contains(key))
                pendentes.Add(key);
            return;
        }

        // Already unlocked on Steam: nothing to store.
        if (SteamUserStats.GetAchievement(key, out bool liberada) && liberada)
            return;

        if (SteamUserStats.SetAchievement(key))
            SteamUserStats.StoreStats();
        else
            Debug.LogWarning("[SteamAchievements] Falha ao liberar " + key);
    }

    private void OnUserStatsReceived(UserStatsReceived_t resultado)
    {
        if (resultado.m_steamIDUser != SteamUser.GetSteamID())
            return;

        if (resultado.m_eResult != EResult.k_EResultOK)
        {
            Debug.LogWarning("[SteamAchievements] Stats não recebidos: " + resultado.m_eResult);
            return;
        }

        statsRecebidos = true;

        // statsRecebidos is already true here, so each replayed key goes to Steam instead of back
        // into pendentes; the list is therefore not changed while it is enumerated, and is cleared
        // only afterwards.
        foreach (string key in pendentes)
            UnlockAchievement(key);

        pendentes.Clear();
    }
}
