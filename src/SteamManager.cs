using UnityEngine;
using Steamworks;

/// <summary>
/// Liga a API do Steam uma vez por sessão, roda os callbacks a cada frame e desliga ao sair.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static SteamManager Instance;

    private bool inicializado;

    // Chamadas ao Steam só são seguras enquanto isto for verdadeiro.
    public static bool Initialized => Instance != null && Instance.inicializado;

    private void Awake()
    {
        // Persistent: a copy from a reloaded scene is dropped.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        inicializado = SteamAPI.Init();

        if (!inicializado)
            Debug.LogWarning("[SteamManager] Steam não iniciou: o jogo segue sem Steam.");
    }

    private void Update()
    {
        // Call results and callbacks only arrive through here.
        if (inicializado)
            SteamAPI.RunCallbacks();
    }

    private void OnApplicationQuit()
    {
        Desligar();
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Desligar();
    }

    private void Desligar()
    {
        if (!inicializado)
            return;

        inicializado = false;
        SteamAPI.Shutdown();
    }
}
